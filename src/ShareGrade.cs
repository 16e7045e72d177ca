/*
 * Shows a share card with the selected player's head sprite, ladder rank name, level, a QR image
 * decoded from base64 data, and a headline that initContent writes from the last match result.
 * Start looks up the child widgets and wires the buttons. Both share buttons and the save button
 * capture the on-screen area of ShareContent. The share buttons pass the capture to Utils.Shared
 * for one of two WeChat targets and call HttpHelper.Share, while save sends it to Utils.saveShare
 * as PNG bytes. initContent finds its own PlayerName text, so it does not depend on Start having
 * run first.
 */
using UnityEngine;
using UnityEngine.UI;
using BrareRa;
using cn.sharesdk.unity3d;
public class ShareGrade : UIBaseWindow
{
    Image head;
    Text playerName;
    Text LV;
    Text Ladder;
    GameObject Close;
    Text Title;
    GameObject Save;
    GameObject ShareFriend;
    GameObject ShareMoment;
    GameObject ShareContent;
    Image Qr;
    /// <summary>
    /// Once set, later Save clicks do nothing, so each window instance saves at most one capture.
    /// </summary>
    bool isClickSava;
    void Start()
    {
        isClickSava = false;
        ShareContent = GameUtility.FindDeepChild(gameObject, "ShareContent").gameObject;
        head = GameUtility.FindDeepChild<Image>(gameObject, "Sprite");
        Qr = GameUtility.FindDeepChild<Image>(gameObject, "Qr");
        LV = GameUtility.FindDeepChild<Text>(gameObject, "LV");
        Ladder = GameUtility.FindDeepChild<Text>(gameObject, "Ladder");
        Title = GameUtility.FindDeepChild<Text>(gameObject, "Title");
        ShareFriend = GameUtility.FindDeepChild(gameObject, "ShareFriend").gameObject;
        ShareMoment = GameUtility.FindDeepChild(gameObject, "ShareMoment").gameObject;
        Save = GameUtility.FindDeepChild(gameObject, "Save").gameObject;
        Close = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
        var rt = ShareContent.GetComponent<RectTransform>();
        // Reads the Canvas exactly three parents up, so the window must sit at that depth in the
        // hierarchy. Its scaleFactor turns the canvas-unit sizeDelta of ShareContent into screen
        // pixels for the capture rect.
        float scaleFactor = transform.parent.parent.parent.GetComponent<Canvas>().scaleFactor;
        
        head.sprite = UIResourceManager.GetInstance().GetHeadSprite(GamePlayData.GetInstance().SelectedPlayerID);
        // The dictionary indexer throws KeyNotFoundException if LadderID has no entry, which would
        // end Start before any buttons are wired.
        Ladder.text = GamePlayData.GetInstance().ladderDic[GamePlayData.GetInstance().LadderID].rank_name;
        LV.text = "等级：" + GamePlayData.GetInstance().PlayerLevel + "";

        var Qrstring = GamePlayData.GetInstance().IIqr;
        // Invalid base64 throws FormatException here, and the button wiring below would then never
        // run.
        byte[] imageBytes = System.Convert.FromBase64String(Qrstring);
        // LoadImage resizes the texture to the decoded image, so 300x300 is only a starting size
        // and the sprite rect reads the size after loading.
        var texture = new Texture2D(300,300);
        texture.LoadImage(imageBytes);
        Qr.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));

        EventTriggerListener.Get(Close).onClick = delegate (GameObject go, int pos) 
        {
            // Pops this window from the main controller when one exists, otherwise from the game
            // controller.
            if (UIMainController.GetInstance() == null)
            {
                UIGameController.GetInstance().Pop();
            }
            else
            {
                UIMainController.GetInstance().Pop();
            }            
        };
        EventTriggerListener.Get(ShareFriend).onClick = delegate (GameObject go, int pos)
        {
            var camera = GameObject.FindObjectOfType<Camera>();
            var ox = camera.WorldToScreenPoint(ShareContent.transform.position).x;
            var oy= camera.WorldToScreenPoint(ShareContent.transform.position).y;
            // Treats the content's screen position as the centre of the capture rect. For example,
            // sizeDelta 600x400, scaleFactor 1.5 and a centre at (540, 960) give x = 540 - 450 =
            // 90, y = 960 - 300 = 660, and a size of 900x600 pixels.
            StartCoroutine(Utils.StartCaptureScreen(new Rect(ox- rt.sizeDelta.x/2* scaleFactor,oy - rt.sizeDelta.y/2* scaleFactor, rt.sizeDelta.x* scaleFactor, rt.sizeDelta.y * scaleFactor), t2d =>
            {
                Debug.LogError("share success");
                Utils.Shared(PlatformType.WeChat);
            }));
            // Runs as soon as the coroutine starts, without waiting for the capture callback.
            HttpHelper.Share();
        };
        EventTriggerListener.Get(ShareMoment).onClick = delegate (GameObject go, int pos)
        {
            var camera = GameObject.FindObjectOfType<Camera>();
            var ox = camera.WorldToScreenPoint(ShareContent.transform.position).x;
            var oy = camera.WorldToScreenPoint(ShareContent.transform.position).y;
            StartCoroutine(Utils.StartCaptureScreen(new Rect(ox - rt.sizeDelta.x / 2* scaleFactor, oy - rt.sizeDelta.y / 2* scaleFactor, rt.sizeDelta.x * scaleFactor, rt.sizeDelta.y * scaleFactor), t2d =>
            {
                Utils.Shared(PlatformType.WeChatMoments);
            }));
            HttpHelper.Share();
        };
        EventTriggerListener.Get(Save).onClick= delegate (GameObject go, int pos)
        {
            if(!isClickSava)
            {
                isClickSava = true;
                var camera = GameObject.FindObjectOfType<Camera>();
                var ox = camera.WorldToScreenPoint(ShareContent.transform.position).x;
                var oy = camera.WorldToScreenPoint(ShareContent.transform.position).y;
                // The button is greyed out and the tip is shown as soon as the click happens,
                // before the capture coroutine has produced the PNG.
                Save.GetComponent<Image>().material=UIResourceManager.GrayscaleMaterial;
                GameUtility.GetInstance().CreateDoMoveTips("保存成功");
                StartCoroutine(Utils.StartCaptureScreen(new Rect(ox - rt.sizeDelta.x / 2* scaleFactor, oy - rt.sizeDelta.y / 2* scaleFactor, rt.sizeDelta.x * scaleFactor, rt.sizeDelta.y * scaleFactor), t2d =>
                {
                    Utils.saveShare(t2d.EncodeToPNG());
                }));
            }
        };
        Debug.LogError(rt.sizeDelta + "----" + rt.anchoredPosition);
    }
    
    /// <summary>
    /// Builds the rich-text headline from the game mode, the player name and the kill count in
    /// Settlement, then reports the share kind through DataAnalysisHelper. A ShareType with no case
    /// leaves the text unchanged and reports nothing.
    /// </summary>
    public void initContent(ShareType type)
    {
        playerName = GameUtility.FindDeepChild<Text>(gameObject, "PlayerName");
        // Stays empty for any game mode not listed below, so the headline then has no mode label.
        var mode = "";
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.team:
            case GameMode.teamFriend:
                mode = "天打雷劈模式";
                break;
            case GameMode.hunt:
                mode = "猎杀模式";
                break;
            case GameMode.single:
            case GameMode.singleFriend:
                mode = "躲猫猫模式";
                break;
        }
        switch (type)
        {
            case ShareType.GoldLike:
                // The player's name is wrapped in a green color tag, which the Text component
                // renders as rich text.
                playerName.text = "<color=#00FF00>"+ GamePlayData.GetInstance().PlayerName + "</color> 在" + mode+ "中击杀" + Settlement.instance.selfGameResultData.killNum+"人斩获超神";
                DataAnalysisHelper.WeiChatShare("超神");
                break;
            case ShareType.MVP:
                // Within MVP, only hunt mode includes the kill count. The team and single modes
                // produce the same sentence, differing only in the mode label.
                switch (GamePlayData.GetInstance().GetGameMode())
                {
                    case GameMode.team:
                    case GameMode.teamFriend:
                        playerName.text = "<color=#00FF00>"+ GamePlayData.GetInstance().PlayerName + "</color> 在" + mode + "中获得MVP";
                        break;
                    case GameMode.hunt:
                        playerName.text = "<color=#00FF00>" + GamePlayData.GetInstance().PlayerName + "</color> 在" + mode +"中击杀" + Settlement.instance.selfGameResultData.killNum + "人获得MVP";
                        break;
                    case GameMode.single:
                    case GameMode.singleFriend:
                        playerName.text = "<color=#00FF00>"+ GamePlayData.GetInstance().PlayerName + "</color> 在" + mode + "中获得MVP";
                        break;
                }
                DataAnalysisHelper.WeiChatShare("MVP");
                break;
            case ShareType.NO1:
                playerName.text = "<color=#00FF00>"+ GamePlayData.GetInstance().PlayerName + "</color> 在" + mode + "中击杀" + Settlement.instance.selfGameResultData.killNum + "人获得第一名";
                DataAnalysisHelper.WeiChatShare("第一名");
                break;
            case ShareType.NO2:
                playerName.text = "<color=#00FF00>" + GamePlayData.GetInstance().PlayerName + "</color> 在" + mode + "中击杀" + Settlement.instance.selfGameResultData.killNum + "人获得第二名";
                DataAnalysisHelper.WeiChatShare("第二名");
                break;
            case ShareType.NO3:
                playerName.text = "<color=#00FF00>" + GamePlayData.GetInstance().PlayerName + "</color> 在" + mode + "中击杀" + Settlement.instance.selfGameResultData.killNum + "人获得第三名";
                DataAnalysisHelper.WeiChatShare("第三名");
                break;
        }
    }
    void Update()
    {
    }
}

/*
 * Runs the in-game matching screen. When the window is enabled, it reads the match settings for
 * the current game mode, shows the single or team panel and starts a self-restarting one-second
 * coroutine. That coroutine counts elapsed seconds and draws them as minute and second digit
 * sprites. Awake caches child objects and their starting anchored positions, and InitMessage puts
 * those positions back each time so the tips and time tweens replay from the same place. The close
 * button appears once elapsed time reaches the mode's exit time, and Update separately leaves the
 * room after 30 seconds. The public methods route loading progress and end animations to the panel
 * for the current mode.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 匹配中游戏界面
/// </summary>
public class Matching_InGame : UIBaseWindow
{
	/// <summary>
	/// Set in Awake to the most recent instance; nothing here clears it.
	/// </summary>
	public static Matching_InGame instance;
    /// <summary>
    /// 关闭按钮
    /// </summary>
	[HideInInspector]
    public GameObject closeBtn;
    /// <summary>
    /// 倒计时text组件
    /// </summary>
    private Text countDownTxt;
    /// <summary>
    /// 倒计时
    /// </summary>
    private int countDownTime;
    /// <summary>
    /// 等待的时间
    /// </summary>
    private int waitTime;
    /// <summary>
    /// 退出选项出现的时间
    /// </summary>
    private int exitTime;
    /// <summary>
    /// 期望等待时间
    /// </summary>
    private string expectWaitingTime;
    /// <summary>
    /// 真实等待时间
    /// </summary>
    private string realWaitingTime;
    /// <summary>
    /// 等待的时间图片
    /// </summary>
    private List<Sprite> allSprite;
    /// <summary>
    /// 期望等待时间图片列表
    /// </summary>
    private List<Image> listExpectWaitingImage;
    /// <summary>
    /// 真实等待时间图片列表
    /// </summary>
    private List<Image> listRealWaitingTmage;
    /// <summary>
    /// Shows the expected wait as text "MM:SS" in single mode; the real elapsed time is drawn with
    /// sprites instead.
    /// </summary>
    private Text numExpectWaitingTime;
    /// <summary>
    /// 期望时间图片
    /// </summary>
    private GameObject expectWaitingTimeImage;
    /// <summary>
    /// 真实时间图片
    /// </summary>
    private GameObject realWaitingTimeImage;
    /// <summary>
    /// 对战中的底图 单人
    /// </summary>
    [HideInInspector]
    public GameObject matching_singel_New;
    /// <summary>
    /// // 计时的位置 （图片坐标的上面） 
    /// </summary>
    private Vector3 topTimePosition;
    /// <summary>
    /// Tips的位置 （图片坐标的下面）
    /// </summary>
    private Vector3 tipsDownPosition;
    /// <summary>
    /// 匹配Tips 单人
    /// </summary>
    private GameObject tips_Single;
    /// <summary>
    /// 匹配结束（单人）
    /// </summary>
    private GameObject Matching_End_Single;
    /// <summary>
    /// 期望等待时间图片
    /// </summary>
    private GameObject expectWaitingTimeImageTeam;
    /// <summary>
    /// 真实时间图片
    /// </summary>
    private GameObject realWaitingTimeImageTeam;
    /// <summary>
    /// 期望等待时间图片列表
    /// </summary>
    private List<Image> listExpectWaitingImageTeam;
    /// <summary>
    /// 真实等待时间图片列表
    /// </summary>
    private List<Image> listRealWaitingTmageTeam;
    /// <summary>
    /// 对战中的底图 多人
    /// </summary>
    [HideInInspector]
    public GameObject matching_Ing_Team_New;
    /// <summary>
    /// // 计时的位置 （图片坐标的上面） 
    /// </summary>
    private Vector3 topTimePosition_Team;
    /// <summary>
    /// Tips的位置 （图片坐标的下面）
    /// </summary>
    private Vector3 tipsDownPosition_Team;
    /// <summary>
    ///  匹配Tips
    /// </summary>
    private GameObject tips_Team;
    /// <summary>
    /// 匹配结束 （多人）
    /// </summary>
    private GameObject Matching_End_Team;
    /// <summary>
    /// 期望等待时间 带文字说明
    /// </summary>
    private Text numExpectWaitingTime_Team;
    /// <summary>
    /// 记录当前游戏模式相关数据
    /// </summary>
    private GameMatchData gameMatchData;
    /// <summary>
    /// Cached by InitMessage. UpdateGameLoadingStep and MatchingendAnimation read the mode from
    /// GamePlayData again rather than from this field.
    /// </summary>
    private GameMode gameMode;
    /// <summary>
    /// Seconds of frame time summed by Update. Neither InitMessage nor ClearCountDown resets it.
    /// </summary>
    private float matchingTime = 0f;
    /// <summary>
    /// Latches after the 30-second leave so Update calls leaveRoomToUI only once.
    /// </summary>
    private bool isQuit = false;
    void Awake()
    {
        // Every lookup below is by child name, so renaming an object in the prefab breaks Awake at
        // the .gameObject access.
        instance = this;
        tips_Single = GameUtility.FindDeepChild(gameObject, "Tips_Single").gameObject;
        Matching_End_Single = GameUtility.FindDeepChild(gameObject, "Matching_End_Single").gameObject;

        tips_Team = GameUtility.FindDeepChild(gameObject, "Tips_Team").gameObject;
        Matching_End_Team = GameUtility.FindDeepChild(gameObject, "Matching_End_Team").gameObject;

        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        matching_singel_New = GameUtility.FindDeepChild(gameObject, "Matching_Ing_Single_New").gameObject;
        realWaitingTimeImage = GameUtility.FindDeepChild(gameObject, "Image-RealWaitingTime_New").gameObject;
        // Takes the third child of the time image. The first five Images found in hierarchy order
        // become the digit slots that TurnNumnerToImage fills by index 0 to 4, including the
        // child's own Image if it has one.
        listRealWaitingTmage = new List<Image>(realWaitingTimeImage.transform.GetChild(2).GetComponentsInChildren<Image>());

        matching_Ing_Team_New = GameUtility.FindDeepChild(gameObject, "Matching_Ing_Team_New").gameObject;
        expectWaitingTimeImageTeam = GameUtility.FindDeepChild(gameObject, "Image-ExpectWaitingTime_Team_New").gameObject;
        realWaitingTimeImageTeam = GameUtility.FindDeepChild(gameObject, "Image-RealWaitingTime_Team_New").gameObject;
        listRealWaitingTmageTeam = new List<Image>(realWaitingTimeImageTeam.transform.GetChild(2).GetComponentsInChildren<Image>());

        numExpectWaitingTime = GameUtility.FindDeepChild<Text>(gameObject, "Text-numExpectWaitingTime");
        numExpectWaitingTime_Team = GameUtility.FindDeepChild<Text>(matching_Ing_Team_New, "Text-numExpectWaitingTime_Team");
        // Both panels start hidden; InitMessage turns on only the one that matches the mode.
        matching_singel_New.gameObject.SetActive(false);
        matching_Ing_Team_New.gameObject.SetActive(false);
        EventTriggerListener.OnClickAddListener(closeBtn, OnclickClosedBtn);
        // 计时的位置 （图片坐标的上面） 
        topTimePosition = realWaitingTimeImage.GetComponent<RectTransform>().anchoredPosition;
        // Tips的位置 （图片坐标的下面）
        tipsDownPosition = tips_Single.GetComponent<RectTransform>().anchoredPosition;

        // 多人匹配
        // 计时的位置 （图片坐标的上面） 
        topTimePosition_Team = realWaitingTimeImageTeam.GetComponent<RectTransform>().anchoredPosition;
        // Tips的位置 （图片坐标的下面）
        tipsDownPosition_Team = tips_Team.GetComponent<RectTransform>().anchoredPosition;
        // Stays hidden until CountDownCoroutine reaches exitTime.
        closeBtn.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化相关数据
    /// </summary>
    private void InitMessage()
    {
        // The mode must already have an entry in gameMatchData, or the dictionary lookup throws.
        gameMode = GamePlayData.GetInstance().GetGameMode();
        gameMatchData = GamePlayData.GetInstance().gameMatchData[gameMode];
        countDownTime = 0;
        realWaitingTime = string.Empty;
        expectWaitingTime = string.Empty;
        if (allSprite != null)
        {
            allSprite.Clear();
        }
        LoadingOnce.pnmpbInstance.enabled = true;
        LoadingOnce.pnmpbInstance.Init();
        exitTime = gameMatchData.ExitTime;
        Debug.Log(exitTime + "exitTime");
        allSprite = UIResourceManager.GetInstance().GetMatchingNumberSprite();
        // Integer Random.Range excludes its max, so the +1 makes ShowTimeMax reachable. For
        // example, min 20 and max 40 gives any value from 20 to 40.
        waitTime = UnityEngine.Random.Range(gameMatchData.ShowTimeMin, gameMatchData.ShowTimeMax + 1);
        // Stored as four digits "MMSS". For example, 75 seconds becomes "0115".
        expectWaitingTime = ChangeIntTimeIntoString(waitTime);
        // Started by name so ClearCountDown can stop it with StopCoroutine(string). It runs in
        // every mode, before the switch below.
        StartCoroutine("CountDownCoroutine");
        switch (gameMode)
        {
            // Friend single mode hides the timer and tips and fills the panel from the friend list
            // instead of calling Init.
            case GameMode.singleFriend:
                matching_singel_New.gameObject.SetActive(true);
                Matching_End_Single.gameObject.SetActive(false);
                realWaitingTimeImage.gameObject.SetActive(false);
                tips_Single.gameObject.SetActive(false);
                matching_singel_New.gameObject.GetComponent<Matching_Ing_Single_New>().
                    UpdateWaitingSuccessItem2(GamePlayData.GetInstance().FriendDataList_Single);
                break;
            case GameMode.single:
                matching_singel_New.gameObject.SetActive(true);
                Matching_End_Single.gameObject.SetActive(false);
                realWaitingTimeImage.gameObject.SetActive(true);
                tips_Single.gameObject.SetActive(true);
                realWaitingTimeImage.GetComponent<RectTransform>().anchoredPosition = topTimePosition;
                tips_Single.GetComponent<RectTransform>().anchoredPosition = tipsDownPosition;
                matching_singel_New.gameObject.GetComponent<Matching_Ing_Single_New>().Init();
                // Splits "MMSS" into "MM:SS". For example, "0115" becomes "01:15".
                numExpectWaitingTime.text = expectWaitingTime.Substring(0, 2) + ":" + expectWaitingTime.Substring(2, 2);
                // Resets the sprite clock to 00:00 before the first tick.
                TurnNumnerToImage(0, listRealWaitingTmage);
                break;
            case GameMode.team:
                matching_Ing_Team_New.gameObject.SetActive(true);
                Debug.LogError(matching_Ing_Team_New.name);
                matching_Ing_Team_New.gameObject.GetComponent<Matching_Ing_Team_New>().Init();
                realWaitingTimeImageTeam.GetComponent<RectTransform>().anchoredPosition = topTimePosition_Team;
                tips_Team.GetComponent<RectTransform>().anchoredPosition = tipsDownPosition_Team;
                Matching_End_Team.gameObject.SetActive(false);
                TurnNumnerToImage(0, listRealWaitingTmageTeam);
                break;
            // Uses InitRoomMessage instead of Init; otherwise it matches the team case.
            case GameMode.teamFriend://好友团队赛时，非房主匹配界面
                matching_Ing_Team_New.gameObject.SetActive(true);
                Debug.LogError(matching_Ing_Team_New.name);
                matching_Ing_Team_New.gameObject.GetComponent<Matching_Ing_Team_New>().InitRoomMessage();
                realWaitingTimeImageTeam.GetComponent<RectTransform>().anchoredPosition = topTimePosition_Team;
                tips_Team.GetComponent<RectTransform>().anchoredPosition = tipsDownPosition_Team;
                Matching_End_Team.gameObject.SetActive(false);
                TurnNumnerToImage(0, listRealWaitingTmageTeam);
                break;
        }
        // Clears the invite flag before connecting to the master server.
        PhotonNetworkManager.FriendsFightInvite = false;
        PhotonNetworkManager.connectMasterServerAdress();
    }

    /// <summary>
    /// 1秒倒计时，用于显示界面上的时间
    /// </summary>
    /// <returns></returns>
    private IEnumerator CountDownCoroutine()
    {
        // Each run waits one second, updates the display, then starts a fresh copy of itself by
        // the same name, so the chain ticks once per second until stopped by name.
        yield return new WaitForSeconds(1);
        countDownTime++;
        // Uses >= so the button stays shown on every tick after exitTime is reached.
        if (countDownTime >= exitTime)
        {
            closeBtn.gameObject.SetActive(true);
        }
        realWaitingTime = ChangeIntTimeIntoString(countDownTime);
        // Parsing the "MMSS" string yields a number whose decimal digits are the clock digits. For
        // example, 75 seconds gives "0115", then 115, which draws as 0 1, separator, 1 5.
        TurnNumnerToImage(int.Parse(realWaitingTime), listRealWaitingTmage);
        // Both lists are updated whatever the mode, so the hidden panel's clock also advances.
        TurnNumnerToImage(int.Parse(realWaitingTime), listRealWaitingTmageTeam);
        StartCoroutine("CountDownCoroutine");
    }
    /// <summary>
    /// 点击了退出
    /// </summary>
    private void OnclickClosedBtn()
    {
        // Stops the tick first so the clock stops before the room is left.
        ClearCountDown();
        AudioManager.instance.PlayEffect(SoundType.Button);
        PhotonNetwork.LeaveRoom();
        GamePlayData.GetInstance().ClearmatchingPlayersInfo();
        // Disabling the Button component blocks further clicks while leaving is in progress.
        closeBtn.GetComponent<Button>().enabled = false;
        if (UIGameController.GetInstance() != null)//等待过程中被邀请好友，被踢出大厅
        {
            // Scene "UI" is loaded only when a UIGameController instance exists; otherwise the
            // click only leaves the room and clears the player info.
            bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
        }
    }

    void Update()
    {
        if (!isQuit)
        {
            matchingTime += Time.deltaTime;
            // After 30 seconds of frame time since the component started, control goes to
            // leaveRoomToUI. This happens whether or not the close button was used.
            if (matchingTime >= 30)
            {
                PhotonNetworkManager.leaveRoomToUI();
                isQuit = true;
            }
        }
    }

    /// <summary>
    /// 更新游戏加载进度
    /// </summary>
    public void UpdateGameLoadingStep(Dictionary<int, int> loadingStep)
    {
        // Reads the mode fresh from GamePlayData, and each friend mode shares its panel with the
        // plain mode.
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.single:
            case GameMode.singleFriend:
                matching_singel_New.gameObject.GetComponent<Matching_Ing_Single_New>().UpdateGameLoadingStep(loadingStep);
                break;
            case GameMode.team:
            case GameMode.teamFriend:
                matching_Ing_Team_New.gameObject.GetComponent<Matching_Ing_Team_New>().UpdateGameLoadingStep(loadingStep);
                break;
        }
    }

    /// <summary>
    /// 将整形的时间转化为 ms的形式
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    private string ChangeIntTimeIntoString(int time)
    {
        // Builds minutes as at least two digits, then seconds as exactly two. For example, 75
        // gives "01" then "15", so "0115"; 600 gives "10" then "00", so "1000".
        string changeTime;
        int remainder = 0;
        // Minutes from 0 to 9 get a leading "0"; 10 or more are written as is.
        if (time / 60 > 9)
        {
            changeTime = (time / 60).ToString();
        }
        else
        {
            changeTime = "0" + time / 60;
        }
        remainder = time % 60;
        changeTime += (remainder / 10).ToString() + (remainder % 10).ToString();
        return changeTime;
    }

    /// <summary>
    /// 数字文字转化成图片
    /// </summary>
    /// <param name="number"></param>
    /// <param name="listImage"></param>
    public void TurnNumnerToImage(int number, List<Image> listImage)
    {
        // Needs at least five images and at least eleven sprites. Slots 0, 1, 3 and 4 take the
        // thousands, hundreds, tens and units digits. Slot 2 always gets the sprite at index 10,
        // between the minute and second digits.
        listImage[0].sprite = allSprite[number / 1000];
        listImage[1].sprite = allSprite[(number % 1000) / 100];
        listImage[2].sprite = allSprite[10];
        listImage[3].sprite = allSprite[(number % 100) / 10];
        listImage[4].sprite = allSprite[number % 10];
    }

    /// <summary>
    /// 匹配中出现的Tips and time动画
    /// </summary>
    public void DoPlayTipsAndTimeAnimation(bool isTeam = false)
    {
        //如果是单人匹配
        if (!isTeam)
        {
            //是揍横屏
            if (((float)Screen.width / (float)Screen.height) < 1.55f)
            {
                // An aspect ratio below 1.55 uses the second DOTweenAnimation component on each
                // object; wider screens use the first. For example, 4:3 (1.33) picks index 1 and
                // 16:9 (1.78) picks index 0. Each object needs at least two such components.
                realWaitingTimeImage.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[1].DORestart();
                tips_Single.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[1].DORestart();
            }
            else//其他
            {
                realWaitingTimeImage.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[0].DORestart();
                tips_Single.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[0].DORestart();
            }

        }
        else   //如果是组队匹配
        {

            //是揍横屏
            if (((float)Screen.width / (float)Screen.height) < 1.55f)
            {
                // Same aspect-ratio choice as the single branch, applied to the team timer and
                // tips.
                realWaitingTimeImageTeam.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[1].DORestart();
                tips_Team.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[1].DORestart();
            }
            else//其他
            {
                realWaitingTimeImageTeam.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[0].DORestart();
                tips_Team.gameObject.GetComponents<DG.Tweening.DOTweenAnimation>()[0].DORestart();
            }
        }
    }

    /// <summary>
    /// 匹配完成动画
    /// </summary>
    /// <param name="isTeam"></param>
    public void MatchingendAnimation(bool isTeam = false)
    {
        if (isTeam)
        {
            // Only items that are currently active get a loading slider; inactive slots are
            // skipped.
            foreach (WaitingEnemyItemSuccess item in matching_Ing_Team_New.GetComponent<Matching_Ing_Team_New>().allWaitingEnemyItemSuccess)
            {
                if (item.gameObject.activeSelf)
                {
                    item.ShowLoadingSlider();
                }
            }
        }
        else
        {
            foreach (WaitingEnemyItemSuccess item in matching_singel_New.GetComponent<Matching_Ing_Single_New>().allWaitingEnemyItemSuccess)
            {
                if (item.gameObject.activeSelf)
                {
                    item.ShowLoadingSlider();
                }
            }
        }
        // Friend single mode returns here, after the sliders, so Matching_End_Single stays hidden
        // as InitMessage left it.
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.singleFriend)
        {
            return;
        }
        if (!isTeam)
        {
            Matching_End_Single.gameObject.SetActive(true);
        }
        else
        {
            Matching_End_Team.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Every time the window is enabled, InitMessage rebuilds all matching state and restarts the
    /// counter.
    /// </summary>
    public override void OnWindowEnable()
    {
        InitMessage();
        // Keeps the screen awake while waiting. Enter sets it again in case Enable did not run
        // first.
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
    }
    public override void OnWindowEnter()
    {
        Screen.sleepTimeout = (int)SleepTimeout.NeverSleep;
    }
    public override void OnWindowExit()
    {
        // Exit and Disable both stop the counter, so the per-second tick does not keep running
        // while the window is inactive.
        ClearCountDown();
    }
    public override void OnWindwoDisable()
    {
        ClearCountDown();
    }

    /// <summary>
    /// 清空倒计时
    /// </summary>
    private void ClearCountDown()
    {
        countDownTime = 0;
        realWaitingTime = string.Empty;
        expectWaitingTime = string.Empty;
        countDownTime = 0;
        // StopCoroutine with a string stops only coroutines started by that name. That works here
        // because both InitMessage and each tick start it as "CountDownCoroutine".
        StopCoroutine("CountDownCoroutine");
    }
}

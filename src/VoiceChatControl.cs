/*
 * Drives the in-match push-to-talk UI: a button starts a timed voice transmission to the team or
 * to everyone, a countdown locks the button for the talk time plus a wait, and a label shows the
 * selected channel or that voice is muted. Awake finds all child widgets by name and picks the
 * starting channel from the game mode, and the click handlers then call VoiceChat,
 * PhotonNetworkManager and AudioManager. Timing runs through Invoke, InvokeRepeating and a
 * coroutine started by name, so the reset handlers cancel them by the same names. A list of other
 * speakers, fed by the "event_speaker_start_speak" event while enabled, drives the
 * VoiceChatTipsItem rows.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class VoiceChatControl : MonoBehaviour, EventListener {

    /// <summary>
    /// Set in Awake, so it points to the instance that woke most recently.
    /// </summary>
    public static VoiceChatControl instance;

    private string selfName;

    private Text Text_SpeakCountDown;

    private Text Text_SpeakCountDown_MiddleDown;

    private Text Text_Target;

    private GameObject Button_StartSpeak;

    private GameObject Button_ChangeTarget;

    private Image Image_Microphone;

    private GameObject Image_SelfSpeak;

    private GameObject Image_SpeakingLinesParent;

    public List<Image> selfSpeakImageLineList;

    private SpeakTarget speakTarget;

    public float greenLineChangeSpeed = 0.15f;

    private int greenLineIndex;

    public float otherSpeakChangeSpeed = 0.15f;

    public Color allSpeakerColor = Color.yellow;

    public Color whileProbihitColor = Color.gray;

    private GameObject prohibitVoiceChatBtn;

    private GameObject resumeVoiceChatBtn;

    public int speakSecondsNum = 5;//说话时长

    /// <summary>
    /// Added to speakSecondsNum in StartSpeak, so the button stays locked for the talk time plus
    /// this wait.
    /// </summary>
    private int needWaitingTime = 10;//说话间隔。

    private GameMode gameMode;

    private int countDownNum;

    private string isCanSpeak = "n";

    //listspeaker部分。==============================
    public List<string> speakerList = new List<string>();

    /// <summary>
    /// Holds one entry per child of ListSpeakerMessage, in child order;
    /// UpdatePlayerSpeakerListState indexes it by position, so it needs at least as many children
    /// as speakerList can hold, which is four.
    /// </summary>
    private List<VoiceChatTipsItem> playerSpeakerList = new List<VoiceChatTipsItem>();

    private Transform ListSpeakerMessage;
    //listspeaker==================================

    private Sprite teamSpriteMicrophone;

    private Sprite teamFrameSpriteMicrophone;

    private Sprite allSpriteMicrophone;

    private Sprite allFrameSpriteMicrophone;

    private Color teamSpeakerColor;

    private Color oldColorRecord;

    private Text AndroidVersionTooSmallTips;

    private bool androidVersionSmall = false;

    private Image frameImage;                   //语音播放频道的边框image

    private int playerSpeakCount = 0;           //记录除自己外说话的玩家数

    private GameObject AskPersmissionPanel;     //询问是否有权限的面板

    private GameObject buttonSureAsk;

    private GameObject buttonQuitAsk;

    #region 限时语音部分相关变量

    /// <summary>
    /// 带时限的语音播放时间显示条
    /// </summary>
    private Image sliderImage;

    /// <summary>
    /// Current position in the channel cycle; OnclickChangeSpeakTarget increments it and casts it
    /// back to SpeakTarget.
    /// </summary>
    private int speakTargetIndex;

    /// <summary>
    /// The starting channel index from Awake, used when the cycle wraps.
    /// </summary>
    private int startIndex;

    private int Slidertime ;
    #endregion


    // Use this for initialization
    void Awake()
    {
        instance = this;
        // The game mode is read only here, so the default channel and label follow the mode at the
        // time of Awake.
        gameMode = GamePlayData.GetInstance().GetGameMode();

        // Each lookup must find its named child, because the results are used directly with no
        // null checks.
        Text_SpeakCountDown = GameUtility.FindDeepChild<Text>(gameObject, "Text_SpeakCountDown");
        Text_SpeakCountDown_MiddleDown = GameUtility.FindDeepChild<Text>(gameObject, "Text_SpeakCountDown_MiddleDown");
        Text_Target = GameUtility.FindDeepChild<Text>(gameObject, "Text_Target");
        Button_StartSpeak = GameUtility.FindDeepChild(gameObject, "Button_StartSpeak").gameObject;
        Button_ChangeTarget = GameUtility.FindDeepChild(gameObject, "Button_ChangeTarget").gameObject;
        Image_SelfSpeak = GameUtility.FindDeepChild(gameObject, "Image_SelfSpeak").gameObject;
        Image_SpeakingLinesParent = GameUtility.FindDeepChild(gameObject, "Image_SpeakingLinesParent").gameObject;
        prohibitVoiceChatBtn = GameUtility.FindDeepChild(gameObject, "prohibitVoiceChatBtn").gameObject;
        resumeVoiceChatBtn = GameUtility.FindDeepChild(gameObject, "resumeVoiceChatBtn").gameObject;
        sliderImage = GameUtility.FindDeepChild<Image>(gameObject, "SpeakCountDown");
        AndroidVersionTooSmallTips = GameUtility.FindDeepChild<Text>(gameObject, "Text_AndroidVersionTooSmallTips");
        AndroidVersionTooSmallTips.enabled = false;
        selfSpeakImageLineList = new List<Image>();

        // Each child of the lines parent needs an Image and a first child with an Image;
        // StartSpeak and SelfSpeakLineChange toggle that inner image as the highlight.
        foreach (Transform line in Image_SpeakingLinesParent.transform)
        {
            selfSpeakImageLineList.Add(line.GetComponent<Image>());
        }

        Image_Microphone = GameUtility.FindDeepChild<Image>(gameObject, "Image_Microphone");
        frameImage = GameUtility.FindDeepChild<Image>(gameObject, "Image_Micr");
        AskPersmissionPanel = GameUtility.FindDeepChild(gameObject, "AskPersmissionPanel").gameObject;
        buttonSureAsk = GameUtility.FindDeepChild(gameObject, "Button_Yes").gameObject;
        buttonQuitAsk = GameUtility.FindDeepChild(gameObject, "Button_Quit").gameObject;
        AskPersmissionPanel.gameObject.SetActive(false);

        androidVersionSmall = false;

        // The team sprites are read from the prefab before the else branch can replace them with
        // the all-channel sprites, so choosing Team later can restore them.
        teamSpriteMicrophone = Image_Microphone.sprite;
        teamFrameSpriteMicrophone = frameImage.sprite;
        allFrameSpriteMicrophone = LoadResourceUtils.allFrameSpriteMicrophone;
        allSpriteMicrophone = LoadResourceUtils.allSpriteMicrophone;

        //由于模式类型对应播放文字并不一致，所以需要对其另作判断。
        if (gameMode == GameMode.team || gameMode == GameMode.teamFriend)
        {
            speakTarget = SpeakTarget.Team;
            Text_Target.text = "队伍";
        }
        else
        {
            speakTarget = SpeakTarget.All;
            //抓鬼的默认语音模式为聊天模式。
            if (gameMode == GameMode.hunt || gameMode == GameMode.single || gameMode == GameMode.singleFriend)
            {
                Text_Target.text = "聊天";
            }
            else
            {
                Text_Target.text = "所有人";
            }
            frameImage.sprite = allFrameSpriteMicrophone;
            Image_Microphone.sprite = allSpriteMicrophone;
            Text_Target.color = allSpeakerColor;
        }
        // Read after the branch: in team modes this is the label's original color, and in the
        // other modes it has already been set to allSpeakerColor; OnclickChangeSpeakTarget applies
        // it when Team is chosen.
        teamSpeakerColor = Text_Target.color;
        Text_SpeakCountDown.enabled = false;
        Image_SelfSpeak.gameObject.SetActive(false);

        selfName = GamePlayData.GetInstance().PlayerName;

        // Replaces the inspector value of speakSecondsNum with the value from GamePlayData.
        speakSecondsNum = GamePlayData.GetInstance().PlayerCanSpeakSecondsNum;

        //ListSpeakerMessage.
        ListSpeakerMessage = GameUtility.FindDeepChild(gameObject, "ListSpeakerMessage");
        // Iterating a Transform visits only its direct children.
        foreach (Transform item in ListSpeakerMessage)
        {
            playerSpeakerList.Add(item.GetComponent<VoiceChatTipsItem>());
            //初始化不可见。
            item.gameObject.SetActive(false);
        }

        #region 绑定按钮事件。
        EventTriggerListener.OnClickAddListener(prohibitVoiceChatBtn, OnClickProhibitVoiceChatBtn);
        EventTriggerListener.OnClickAddListener(resumeVoiceChatBtn, OnClickResumeVoiceChatBtn);

        EventTriggerListener.OnClickAddListener(buttonQuitAsk, () =>
         {
             AskPersmissionPanel.gameObject.SetActive(false);
         });

        // Hides the panel and asks MessageReceiver to request permission; this handler does not
        // call StartSpeak.
        EventTriggerListener.OnClickAddListener(buttonSureAsk, () =>
        {
            AskPersmissionPanel.gameObject.SetActive(false);
            MessageReceiver.instance.OnGetApplicationPermission();
        });

        EventTriggerListener.OnClickAddListener(Button_ChangeTarget, OnclickChangeSpeakTarget);

        EventTriggerListener.OnClickAddListener(Button_StartSpeak, OnPlayerClickStartSpeak);
#endregion

        // The channel cycle works on the enum's integer value, starting from the channel picked
        // above.
        speakTargetIndex = (int)speakTarget;
        startIndex = speakTargetIndex;
    }

    /// <summary>
    /// Each call adds another pair of handlers to VoiceChat, so a second call would make every
    /// start and stop change playerSpeakCount twice.
    /// </summary>
    public void InitSpeakEvents()
    {
        VoiceChat vc = VoiceChat.GetInstance();
        vc.OnPlayerStartedSpeaking += OnPlayerStartSpeaking;
        vc.OnPlayerStoppedSpeaking += OnPlayerStopSpeaking;
    }

    //语音播放时降低背景音量
    private void OnPlayerStartSpeaking()
    {
        // The background volume is lowered on each start, whatever the count.
        playerSpeakCount++;
        Debug.LogError("开始说话了");
        AudioManager.instance.ReduceVolume();
    }

    //回复背景音量
    private void OnPlayerStopSpeaking()
    {
        // Volume comes back only when the count reaches zero: two speakers start (count 2), one
        // stops (1, still lowered), the other stops (0, restored).
        playerSpeakCount--;
        Debug.LogError("停止说话了");
        if (playerSpeakCount == 0)
        {
            AudioManager.instance.ResumeVolume();
        }
    }

    #region 按键处理函数。
    /// <summary>
    /// 设置玩家可发言。
    /// </summary>
    private void SetPlayerCanSpeak()
    {
        // Cancels the repeating countdown, the line animation and the bar coroutine by name, so no
        // timer keeps running whether this is reached from the Invoke scheduled in StartSpeak or
        // from CountDownSpeekSeconds at zero; a second call finds nothing left to cancel.
        CancelInvoke("CountDownSpeekSeconds");
        CancelInvoke("SelfSpeakLineChange");
        CancelInvoke("CahngeSpeakImageState");
        StopCoroutine("DynamicsEduceTime");
        AudioManager.instance.ResumeVolume();
        Button_StartSpeak.GetComponent<Button>().enabled = true;
        Button_ChangeTarget.GetComponent<Button>().enabled = true;
        Text_SpeakCountDown.enabled = false;
        Image_Microphone.enabled = true;
    }
    /// <summary>
    /// 设置玩家不可发言。
    /// </summary>
    private void SetPlayerCanNotSpeak()
    {
        Button_StartSpeak.GetComponent<Button>().enabled = false;
        Image_Microphone.enabled = false;
    }

    /// <summary>
    /// 玩家点击开始讲话。
    /// </summary>
    private void OnPlayerClickStartSpeak()
    {
        DataAnalysisHelper.ClickTimeInGame(gameMode);
        AndroidVersionTooSmallTips.enabled = false;
        if (androidVersionSmall)
        {
            AndroidVersionTooSmallDeal();
        }
        else
        {
            // CheckIsHavePermission answers with a string: "yes" starts speaking, "small" marks
            // the device as too old and takes the fallback path, and any other answer opens the
            // permission panel without speaking.
            string needAsk = MessageReceiver.instance.CheckIsHavePermission();
            if (needAsk == "yes")
            {
                StartSpeak();
            }
            else if (needAsk == "small")
            {
                // The flag is never cleared in this class, so later clicks skip the permission
                // check and go straight to AndroidVersionTooSmallDeal.
                androidVersionSmall = true;
                AndroidVersionTooSmallDeal();
            } 
            else
            {
                AskPersmissionPanel.gameObject.SetActive(true);
            }
        }
    }

    private void AndroidVersionTooSmallDeal()
    {
        // Speaking still starts; the tip shown on top is hidden when the talk part ends in
        // CountDownSpeekSeconds or on the next click.
        StartSpeak();
        AndroidVersionTooSmallTips.enabled = true;
    }

    private void StartSpeak()
    {
            PhotonNetworkManager.PlayerStartSpeak();
            AudioManager.instance.ReduceVolume();
            Image_SelfSpeak.gameObject.SetActive(true);
            Button_StartSpeak.GetComponent<Button>().enabled = false;
            Button_ChangeTarget.GetComponent<Button>().enabled = false;
            // Total lock time; for example, speakSecondsNum 5 and needWaitingTime 10 give
            // countDownNum 15, where the first 5 seconds are talk time and the last 10 are
            // waiting.
            countDownNum = speakSecondsNum + needWaitingTime;
            Text_SpeakCountDown_MiddleDown.text = "你正在说话（" + speakSecondsNum + "）";
            Image_Microphone.enabled = false;

            if (speakTarget == SpeakTarget.Team)
            {
                VoiceChat.GetInstance().SpeakTeam(speakSecondsNum);
            }
            else
            {
                VoiceChat.GetInstance().SpeakGlobal(speakSecondsNum);
            }

            // Clears every line highlight and lights only the first, so the animation restarts
            // from index 0 on each talk.
            foreach (Image line in selfSpeakImageLineList)
            {
                line.transform.GetChild(0).GetComponent<Image>().enabled = false;
            }
            greenLineIndex = 0;
            selfSpeakImageLineList[greenLineIndex].transform.GetChild(0).GetComponent<Image>().enabled = true;

            SetPlayerCanNotSpeak();
            // Both this Invoke and CountDownSpeekSeconds reach SetPlayerCanSpeak after
            // countDownNum seconds; whichever runs first cancels the remaining repeating timers.
            Invoke("SetPlayerCanSpeak", countDownNum);
            Text_SpeakCountDown.enabled = true;
            Text_SpeakCountDown.text = countDownNum + "";
            StartCoroutine("DynamicsEduceTime");
            InvokeRepeating("CountDownSpeekSeconds", 1.0f, 1.0f);
            InvokeRepeating("SelfSpeakLineChange", greenLineChangeSpeed, greenLineChangeSpeed);
            // Image_SelfSpeak is active at this point, so this call hides every other-speaker row
            // while the local player talks.
            UpdatePlayerSpeakerListState();
       
    }

    /// <summary>
    /// 用于动态减少时间条的协程
    /// </summary>
    /// <returns></returns>
    IEnumerator DynamicsEduceTime()
    {
        // The local variable drains by Time.deltaTime each frame, so fillAmount falls from 1 to 0
        // over speakSecondsNum seconds; with 5 seconds it is 0.5 after 2.5 seconds.
        float Slidertime = speakSecondsNum;
        while (Slidertime>0)
        {
            Slidertime = Mathf.MoveTowards(Slidertime, 0, Time.deltaTime);
            sliderImage.fillAmount = Slidertime / speakSecondsNum;
            yield return 0;
        }
        StopCoroutine("DynamicsEduceTime");
    }

    /// <summary>
    /// 在界面上显示剩余发言时间。
    /// </summary>
    private void CountDownSpeekSeconds()
    {
        countDownNum--;
        Text_SpeakCountDown.text = countDownNum + "";
        // The middle text shows only the remaining talk seconds; with the 15-second example,
        // countDownNum 12 shows 2.
        Text_SpeakCountDown_MiddleDown.text = "你正在说话（" + (countDownNum - needWaitingTime) + "）";
        // When the talk part runs out (countDownNum reaches 10 in the example), the self-speaking
        // image and the too-old tip are hidden and other speakers' rows can show again, while the
        // countdown continues through the wait.
        if (countDownNum == needWaitingTime)
        {
            Image_SelfSpeak.gameObject.SetActive(false);
            AndroidVersionTooSmallTips.enabled = false;
            UpdatePlayerSpeakerListState();
        }
        if (countDownNum <= 0)
        {
            SetPlayerCanSpeak();
        }
    }
    /// <summary>
    /// 改变UI上说话串的颜色。
    /// </summary>
    private void SelfSpeakLineChange()
    {
        // With five lines the highlight fills indexes 0 to 4 one by one; the next tick clears all
        // of them and lights index 0 again.
        greenLineIndex++;
        if (greenLineIndex >= selfSpeakImageLineList.Count)
        {
            greenLineIndex = 0;
            //把全部的线条颜色都设置为灰色。
            foreach (Image line in selfSpeakImageLineList)
            {
                line.transform.GetChild(0).GetComponent<Image>().enabled = false;
            }
        }
        selfSpeakImageLineList[greenLineIndex].transform.GetChild(0).GetComponent<Image>().enabled = true;
    }

    /// <summary>
    /// 改变语音播放频道
    /// </summary>
    private void OnclickChangeSpeakTarget()
    {
        // The target for this click comes from the incremented index before the wrap check, so a
        // reset only takes effect on the next click; with startIndex 1 successive clicks give
        // indexes 2, then 1 (after reset to 0), then 2 again.
        speakTargetIndex++;
        speakTarget = (SpeakTarget)speakTargetIndex;
        if (speakTargetIndex >= 2)
        {
            speakTargetIndex = startIndex - 1;
        }

               //当满足枚举值为“全服模式”时
        if (speakTarget == SpeakTarget.All)
        {
            // Choosing All or Team first resumes speaking, in case the previous choice was NoBody,
            // then applies that channel's sprites and label color.
            OnClickResumeVoiceChatBtn();
            frameImage.sprite = allFrameSpriteMicrophone;
            Image_Microphone.sprite = allSpriteMicrophone;
            Text_Target.color = allSpeakerColor;
            if (gameMode == GameMode.hunt)
            {
                Text_Target.text = "聊天";
            }
            else
            {
                Text_Target.text = "所有人";
            }

            //改变话筒播放频段。
            VoiceChat.GetInstance().SwitchBroadcastTrigger(1);
        }

                //当枚举值为队伍模式时
        else if (speakTarget == SpeakTarget.Team)
        {
            OnClickResumeVoiceChatBtn();
            Text_Target.text = "队伍";
            frameImage.sprite = teamFrameSpriteMicrophone;
            Image_Microphone.sprite = teamSpriteMicrophone;
            Text_Target.color = teamSpeakerColor;

            VoiceChat.GetInstance().SwitchBroadcastTrigger(0);
        }

                //当枚举值为静音时，显示“静音”文字并关闭麦克风
        else if (speakTarget == SpeakTarget.NoBody)
        {
            // NoBody shows the mute label and disables speaking through the same handler as the
            // prohibit button.
            Text_Target.text = "静音";
            OnClickProhibitVoiceChatBtn();
        }
    }

    /// <summary>
    /// 关闭语音发言按钮功能
    /// </summary>
    private void OnClickProhibitVoiceChatBtn()
    {
        // Stops the countdown, the scheduled unlock and the bar; the talk button stays disabled
        // until OnClickResumeVoiceChatBtn enables it again.
        CancelInvoke("CountDownSpeekSeconds");
        CancelInvoke("SetPlayerCanSpeak");
        StopCoroutine("DynamicsEduceTime");
        Image_Microphone.enabled = true;
        Text_SpeakCountDown.enabled = false;
        Image_SelfSpeak.gameObject.SetActive(false);
        Button_StartSpeak.GetComponent<Button>().enabled = false;
        // The grayscale material marks the microphone and frame as off; OnClickResumeVoiceChatBtn
        // sets the materials back to null, which returns them to the default UI material.
        Image_Microphone.material = UIResourceManager.GrayscaleMaterial;
        frameImage.material = UIResourceManager.GrayscaleMaterial;
        Text_Target.color = whileProbihitColor;
        VoiceChat.GetInstance().ProhibitSpeaking();
    }

    /// <summary>
    /// 打开语音发言按钮功能
    /// </summary>
    private void OnClickResumeVoiceChatBtn()
    {
        Button_StartSpeak.GetComponent<Button>().enabled = true;
        Image_Microphone.material = null;
        frameImage.material = null;
        VoiceChat.GetInstance().ResumeSpeaking();
    }
#endregion

    #region ListSpeaker部分。

    //说话者移除
    public void RemoveSpeaker(string speakerName)
    {
        // A name that is not in the list is ignored, so a delayed RemovePlayerSpeak that arrives
        // after the name is gone has no effect.
        if (speakerList.Contains(speakerName))
        {
            speakerList.Remove(speakerName);
            UpdatePlayerSpeakerListState();
            // Refreshes the hunt panel from its own current list, only when that panel exists.
            if (HuntGameModePanel.instance != null) HuntGameModePanel.instance.SetHuntModeInfoList(HuntGameModePanel.instance.huntModeInfoList);
        }
    }

    //若是已经在说话的人，只播放一次
    private void AddSpeakerList(string speakerName)
    {
        // A removal is scheduled for every event, even for a name already listed, so the earliest
        // one removes it; with a 5-second talk time, events at 0 s and 3 s remove the name at 5 s.
        StartCoroutine(RemovePlayerSpeak(speakerName));

        if (!speakerList.Contains(speakerName))
        {
            speakerList.Add(speakerName);
            // Caps the list at four: a fifth name lands at index 4 and is removed again at once,
            // so the first four speakers stay listed.
            if (speakerList.Count > 4)
            {
                speakerList.RemoveAt(4);
            }
            
            UpdatePlayerSpeakerListState();
        }
        if (HuntGameModePanel.instance != null) HuntGameModePanel.instance.SetHuntModeInfoList(HuntGameModePanel.instance.huntModeInfoList);
    }

    private void UpdatePlayerSpeakerListState()
    {
        foreach (VoiceChatTipsItem item in playerSpeakerList)
        {
            item.gameObject.SetActive(false);
        }

        // While the local player's speaking image is shown, every row stays hidden.
        if (Image_SelfSpeak.gameObject.activeSelf)
        {
            return;
        }

        int listcount = speakerList.Count;
        // Fills rows newest first: for the list A, B, C, row 0 shows C, row 1 B and row 2 A; the
        // local player's own name is skipped, and that row stays hidden.
        for (int i = listcount; i > 0; i--)
        {
            if (speakerList[i - 1] != selfName)
            {
                playerSpeakerList[listcount - i].gameObject.SetActive(true);
                playerSpeakerList[listcount - i].OnOtherPlayerSpeak(speakerList[i - 1]);
            }
        }
    }

    IEnumerator RemovePlayerSpeak(string playerNickName)
    {
        // Waits the local talk time, not the remote player's actual talk length.
        yield return new WaitForSeconds(speakSecondsNum);
        RemoveSpeaker(playerNickName);
    }

    public void ClearSperakerList()
    {
        // Clears only the names; rows already shown stay visible until
        // UpdatePlayerSpeakerListState runs again.
        speakerList.Clear();
    }
#endregion

    #region 事件监听相关方法

    /// <summary>
    /// 界面激活时执行添加事件监听。
    /// </summary>
    void OnEnable()
    {
        // Because the listener is added here and removed in OnDisable, speaker events are handled
        // only while this object is active.
        RegisterEvent();
    }

    /// <summary>
    /// 失活时执行去除事件监听。
    /// </summary>
    void OnDisable()
    {
        UnRegisterEvent();
    }


    /// <summary>
    /// 添加事件监听
    /// </summary>
    public void RegisterEvent()
    {
        // The same method group is passed here and in UnRegisterEvent so RemoveEventListener can
        // match the handler.
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<string>
            ("event_speaker_start_speak", AddSpeakerList);
    }
    /// <summary>
    /// 移除事件监听。
    /// </summary>
    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<string>
            ("event_speaker_start_speak", AddSpeakerList);
    }

#endregion
}

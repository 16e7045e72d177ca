/*
 * Drives the friends window. Init shows the local player's head, level and experience bar, then
 * fills the friend list through FriendsPanel and sets the header counters. While the window is
 * enabled it polls FriendsManager.GetFriends on a repeating timer and listens for
 * event_FriendList_Update, whose handler redraws the list; OnDisable stops both. InviteFriend
 * switches the list into invite mode and shortens the poll interval. The add button opens the
 * invite window unless the friend limit is reached.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Friend : UIBaseWindow, EventListener
{
    private GameObject closeBtnGo;
    private GameObject friendsAddBtnGo;
    private Text friendsListText;
    private Text nofriendTipText;

    private Text textBoard;

    private FriendsPanel friendsPanelSpt;

    private Image headImage;
    private Text Text_Level;
    private Image levelSliderFill;
    private Text Text_LevelExp;

    /// <summary>
    /// Invite-mode flag. OnEnable reads it to pick the poll interval, and UpdateFriendsList passes
    /// it on to FriendsPanel.
    /// </summary>
    private bool inviteFriend;

    public bool InviteFriend
    {
        get
        {
            return inviteFriend;
        }

        set
        {
            inviteFriend = value;
        }
    }

    private void Awake()
    {
        closeBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        friendsAddBtnGo = GameUtility.FindDeepChild(gameObject, "Button-AddFriend").gameObject;
        friendsListText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Number");
        friendsPanelSpt = GameUtility.FindDeepChild<FriendsPanel>(gameObject, "FriendsPanel");
        nofriendTipText = GameUtility.FindDeepChild<Text>(gameObject, "Text-NoFriend");

        headImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Head");
        textBoard = GameUtility.FindDeepChild<Text>(gameObject, "Text-Board");

        Text_Level = GameUtility.FindDeepChild<Text>(gameObject, "Text_Level");
        Text_LevelExp = GameUtility.FindDeepChild<Text>(gameObject, "Text-LevelExp");
        levelSliderFill = GameUtility.FindDeepChild<Image>(gameObject, "levelSliderFill");
        EventTriggerListener.OnClickAddListener(closeBtnGo, OnCloseClick);
        EventTriggerListener.OnClickAddListener(friendsAddBtnGo, OnFriendsAddClick);
    }

    public void Init(bool invite = false)
    {
        InviteFriend = invite;
        headImage.sprite = UIResourceManager.GetInstance().GetHeadSprite(GamePlayData.GetInstance().SelectedPlayerID);

        Text_Level.text = GamePlayData.GetInstance().PlayerLevel.ToString();
        // Level 30 is treated as the cap: the bar is filled and fixed text replaces the ratio, so
        // this branch never indexes levelData.
        if (GamePlayData.GetInstance().PlayerLevel == 30)
        {
            levelSliderFill.fillAmount = 1;
            Text_LevelExp.text = "已满级";
        }
        else
        {
            // levelData[level] is the experience needed at the current level. Both operands are
            // cast to float so the ratio is not integer division. Example: 150 exp with
            // levelData[5] = 600 gives fill 0.25 and the text 150/600.
            levelSliderFill.fillAmount = (float)GamePlayData.GetInstance().PlayerExp / (float)GamePlayData.GetInstance().levelData[GamePlayData.GetInstance().PlayerLevel];
            Text_LevelExp.text = GamePlayData.GetInstance().PlayerExp + "/" + GamePlayData.GetInstance().levelData[GamePlayData.GetInstance().PlayerLevel];
        }
        // true marks the first fill; later event-driven redraws from OnFriendsListUpdate pass
        // false.
        UpdateFriendsList(true);
    }

    public float updateTime = 5f;
    void LoadFriendsListData()
    {

        // The callback does nothing. The visible list is redrawn by OnFriendsListUpdate when
        // event_FriendList_Update arrives, not from this response.
        FriendsManager.defaultManager.GetFriends((BrareRa.ResponseData r_data) =>
        {
            return;
        }, false);
    }

    private void OnEnable()
    {
        RegisterEvent();
        // The interval comes from inviteFriend as it stands at enable time: 1 s in invite mode, 5
        // s otherwise. Changing the flag later, for example in Init, does not alter a schedule
        // that is already running.
        if (inviteFriend)
        {
            updateTime = 1f;
        }
        else
        {
            updateTime = 5f;
        }
        // The method is invoked by name, so renaming LoadFriendsListData silently stops polling.
        // The first call comes after one interval, not immediately.
        InvokeRepeating("LoadFriendsListData", updateTime, updateTime);

        Debug.Log("LoadFriendsListDataLoadFriendsListDataLoadFriendsListData");

    }

    private void OnDisable()
    {
        UnRegisterEvent();
        // Cancels every pending Invoke on this behaviour, which ends the poll started in OnEnable
        // so a disabled window stops requesting.
        this.CancelInvoke();
    }

    private void OnCloseClick()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }

    private void OnFriendsAddClick()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);

        int FriendCount = FriendsManager.defaultManager.GetFriendsTotalNum();
        int FriendMaxCount = GamePlayData.GetInstance().FriendNumberLimit;
        // Same limit check as FriendItem.OnAddClick. At or above FriendNumberLimit a Tip is pushed
        // and then fetched to set its text, and the invite window is not opened.
        if (FriendCount >= FriendMaxCount)
        {
            UIMainController.GetInstance().Push(UIType.Tip);
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().Init("您的好友位已满！", null);
        }
        else
        {
            UIMainController.GetInstance().Push(UIType.FriendInvite);
        }
    }


    private void UpdateFriendsList(bool init)
    {
        friendsPanelSpt.OnUpdateFriendsList(init, InviteFriend);
        textBoard.text = "好友上限：" + GamePlayData.GetInstance().FriendNumberLimit.ToString();
        int friendCount = FriendsManager.defaultManager.GetFriendsTotalNum();
        int friendOnlineCount = FriendsManager.defaultManager.GetFriendsOnlineNum();
        int friendMaxCount = GamePlayData.GetInstance().FriendNumberLimit;
        // Shows online over total; for example, 3 online of 10 friends gives (3/10).
        friendsListText.text = "(" + friendOnlineCount + "/" + friendCount + ")";
        // The empty-list hint shows only when there are no friends and also no pending friend
        // requests.
        nofriendTipText.gameObject.SetActive(friendCount == 0 && FriendsManager.defaultManager.GetFriendsRequestNum() == 0);
    }

    public void RegisterEvent()
    {
        // Paired with UnRegisterEvent. Removal needs the same event name and handler, so the two
        // strings must stay identical.
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener("event_FriendList_Update", OnFriendsListUpdate);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener("event_FriendList_Update", OnFriendsListUpdate);
    }

    public void OnFriendsListUpdate()
    {
        Debug.Log("refresh Friend List");
        UpdateFriendsList(false);
    }

    public override void OnWindowEnable()
    {
    }

    void Update()
    {

    }
}

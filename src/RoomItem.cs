/*
 * Shows one room seat. Init fills the name, level, flag, frame, role skeleton and the ready, owner
 * and add-friend markers from a FriendData, and ClearAllThing empties the seat. Awake caches the
 * children by path and then clears the seat, so a ClearAllThing called before Awake resets only
 * friendData. The add-friend button opens the add-friend window, which sends the request through
 * KFSocketIOManager on confirm. Scale tweens shrink the seat during map choice and restore it
 * afterwards.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

/// <summary>
/// 好友房间里的一个座位：玩家名字、等级、国家、角色、房主和准备标记；点击别人可以加好友
/// </summary>
public class RoomItem : MonoBehaviour
{
    //座位上是否有人（狩猎房间按座位序号放人）
    public bool isContainPlayer;

    private FriendData friendData;
    private GameObject content;
    private Text nameTxt;
    private Text levelTxt;
    private Image countryImg;
    private Image frameImg;
    private SkeletonAnimation roleSkeleton;
    private GameObject prePareGo;
    private GameObject roomMasterGo;
    private GameObject addFriendBtn;

    private bool isPrePared;

    /// <summary>
    /// The setter keeps the ready icon in step with the flag. ClearAllThing writes the field
    /// directly and hides the icon itself.
    /// </summary>
    public bool IsPrePared
    {
        get
        {
            return isPrePared;
        }
        set
        {
            isPrePared = value;
            prePareGo.SetActive(isPrePared);
        }
    }

    public FriendData FriendData
    {
        get
        {
            return friendData;
        }
    }

    void Awake()
    {
        content = transform.FindChild("Content").gameObject;
        nameTxt = transform.FindChild("Content/Text_NickName").GetComponent<Text>();
        levelTxt = transform.FindChild("Content/Text_Level").GetComponent<Text>();
        countryImg = transform.FindChild("Content/Image_Country").GetComponent<Image>();
        frameImg = transform.FindChild("Content/Image_Frame").GetComponent<Image>();
        roleSkeleton = transform.FindChild("Content/Player_InRoom").GetComponent<SkeletonAnimation>();
        prePareGo = transform.FindChild("Content/Image_PrePared").gameObject;
        roomMasterGo = transform.FindChild("Content/Image_RoomMaster").gameObject;
        addFriendBtn = transform.FindChild("Content/Button_AddFriend").gameObject;
        EventTriggerListener.OnClickAddListener(addFriendBtn, OnClickAddFriend);
        ClearAllThing();
    }

    /// <summary>
    /// 显示座位上的玩家
    /// </summary>
    public void Init(FriendData data)
    {
        friendData = data;
        content.SetActive(true);
        nameTxt.text = data.name;
        levelTxt.text = "等级：" + data.level;
        string country = data.country;
        // A missing or unknown country falls back to the 中国 key, which the lookup below needs to
        // exist in the ensign dictionary.
        if (country == null || !GamePlayData.GetInstance().getEnsignDict().ContainsKey(country))
        {
            country = "中国";
        }
        countryImg.sprite = UIResourceManager.GetInstance().GetCountryFlag(GamePlayData.GetInstance().getEnsignDict()[country]);
        frameImg.sprite = UIResourceManager.GetInstance().GetRoomItemFrame(data.isRoomMaster ? 1 : 0);
        roomMasterGo.SetActive(data.isRoomMaster);
        // The room master always shows as ready, whatever isReady says.
        IsPrePared = data.isReady || data.isRoomMaster;
        // The button shows only for another player with a positive id who is not yet a friend; an
        // id of 0 or the player's own id hides it.
        addFriendBtn.SetActive(data.id != GamePlayData.GetInstance().PlayerID && data.id > 0 && !FriendsManager.defaultManager.GetIsFriend(data.id));

        // The selected role id gives the role name, and that name picks the skeleton asset and
        // skin.
        string roleName = GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(data.selectedRoleId).name;
        roleSkeleton.gameObject.SetActive(true);
        roleSkeleton.skeletonDataAsset = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(roleName);
        roleSkeleton.initialSkinName = UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(roleName);
        roleSkeleton.Initialize(true);
    }

    /// <summary>
    /// 清空座位
    /// </summary>
    public void ClearAllThing()
    {
        friendData = null;
        if (content == null)
        {
            //座位还没有Awake（房间界面的OnEnable先于座位），Awake里会清空
            return;
        }
        isPrePared = false;
        prePareGo.SetActive(false);
        roomMasterGo.SetActive(false);
        addFriendBtn.SetActive(false);
        nameTxt.text = string.Empty;
        levelTxt.text = string.Empty;
        roleSkeleton.gameObject.SetActive(false);
        content.SetActive(false);
    }

    /// <summary>
    /// 打开地图列表时座位让开
    /// </summary>
    public void startChoseeMapAnim()
    {
        transform.DOScale(new Vector3(0.8f, 0.8f, 1f), 0.2f);
    }

    public void CloseChoseeMapAnim()
    {
        transform.DOScale(Vector3.one, 0.2f);
    }

    /// <summary>
    /// 加对方为好友
    /// </summary>
    private void OnClickAddFriend()
    {
        // Clicks on an empty seat do nothing.
        if (friendData == null)
        {
            return;
        }
        AudioManager.instance.PlayEffect(SoundType.Button);
        // The data is copied so the confirm callback still targets this player if the seat is
        // cleared or refilled before confirmation.
        FriendData target = friendData;
        UIMainController.GetInstance().Push(UIType.AddFriend);
        UIWindowManager.GetInstance().GetWindow(UIType.AddFriend).GetComponent<RoomItemAddFriend>().Init(target.name, delegate
        {
            KFSocketIOManager.getInstance().sendAddFriendEvent(GamePlayData.GetInstance().PlayerID, GamePlayData.GetInstance().PlayerName, target.id);
            GameUtility.GetInstance().CreateDoMoveTips("好友申请已发送");
        });
    }
}

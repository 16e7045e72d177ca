/// <summary>
/// Declares only public const string keys. Their names describe game notifications such as coin,
/// diamond, nickname and avatar changes; friend list and message board updates; account and phone
/// binding; sign-in; backpack and daily tasks; role purchase and level-up; hunt-mode timing and
/// player death; speaker start; and panel reparenting. C# inlines const values into every assembly
/// that references them, so changing a value needs those assemblies rebuilt. Sender and receiver
/// match only on the identical string, so two constants with one value could not be told apart.
/// </summary>
public class EventSystemDefine
{
    public const string EventCoinChange = "event_Coin_Change";
    public const string EventDiamondChange = "event_Diamond_Change";
    public const string EventNickNameChange = "event_NickName_Change";
    public const string EventHeadSpiteChange = "event_HeadSprite_Change";
    public const string EventFriendsListUpdate = "event_FriendList_Update";
    public const string EventAccountBinding = "event_binding_account";
    public const string EventPhoneBinding = "event_binding_phone";
    public const string EventMessageBoardUpdate = "event_messageBoard_update";
    public const string EventFirstBuyCoin = "event_firstBuy_coin";
    public const string AnnouncementDataChanged = "announcement_data_changed";
    public const string ResumePlayerSuccess = "resume_player_success";
    public const string SurvivalModeDataChanged = "survival_mode_data_changed";
    public const string EventPlayerIsSignedToday = "event_player_is_siged_today";
    public const string EventUpdateRoleBtnStare = "";
    //更新背包
    public const string EventUpdateKnapsackInfo = "event_update_knapsack_info";
    //时间到10不在保存时间
    public const string EventHuntGameModeGameTimeLessThanTen = "event_huntGameMode_gameTime_lessThan_ten";
    //开始讲话回调
    public const string EventSpeakerStartSpeak = "event_speaker_start_speak";
    //升级成功
    public const string EventRoleLevelUp = "event_role_level_up";
    public const string EventBuyRole = "event_buy_role";

    //玩家死亡
    public const string EventPlayerIsDied_hunt = "event_player_is_died";

    //完成日常之后

    public const string EventUpdateCompleteDailyTask = "event_update_complete_dailytask";
    //使用经验卡
    public const string EventUseExpCard = "event_use_card";
    public const string RolePanelChangeParent = "role_panel_change_parent";
}

/// <summary>
/// 商品/货币类型（商店分类、花费类型、奖励类型）
/// 数值即Role表cost_type、SuperLotteryCost表cost_type；Coin、Diamond与Store表currency（ShopItemCurrency）一致
/// </summary>
public enum ShopItemType
{
    UnKnown = 0,
    Coin = 1,               // 金币
    Diamond = 2,            // 钻石
    RMB = 3,                // 人民币（后台付费）
    Dollar = 4,             // 美元
    Ads = 5,                // 看广告
    Prop = 6,               // 道具
    Box = 7,                // 宝箱
    SignGet = 8,            // 签到获得（价格为"年-月"）
    SingleFightNumber = 9,  // 单人模式胜利场数
    TeamFightNumber = 10,   // 组队模式胜利场数
    FriendInvite = 11,      // 邀请好友
    FirstBuyGive = 12       // 首充赠送
}

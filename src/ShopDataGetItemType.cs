/// <summary>
/// Store表get_item中的货币物品id（1 = 金币，与段位奖励图标Grade1一致）
/// </summary>
public enum ShopDataGetItemType
{
    Coin = 1    // 金币
}

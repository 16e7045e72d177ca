/// <summary>
/// Store表currency：购买所用货币（与ShopItemType.Coin、ShopItemType.Diamond数值一致）
/// </summary>
public enum ShopItemCurrency
{
    Coin = 1,       // 金币
    Diamond = 2     // 钻石
}

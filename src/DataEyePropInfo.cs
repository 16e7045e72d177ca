/// <summary>
/// 数据统计：商店道具购买记录
/// </summary>
public class DataEyePropInfo
{
    public string ID;               // 道具id（人民币购买时为商品名）
    public string itemType;         // 道具名
    public int buyNum;              // 购买数量
    public int vituralCurrency;     // 花费的虚拟货币数量
    public string currencyType;     // 货币类型：金币、钻石、人民币
}

/// <summary>
/// Store表get_item：购买获得的物品id（与背包物品id一致，见KnapsackProp）
/// </summary>
public enum ShopItemGetItem
{
    ChangeNameCard = 101,       // 改名卡
    SmallHorn = 102,            // 小喇叭
    ResurrectionCard = 103,     // 无损复活卡
    DoubleExpCard_Day3 = 104,   // 双倍经验卡（3天）
    DoubleExpCard_Day7 = 105,   // 双倍经验卡（7天）
    DoubleExpCard_Times = 106,  // 双倍经验卡（次数）
    Bronze_Box = 121,           // 青铜箱
    Silver_Box = 122,           // 白银箱
    Gold_Box = 123,             // 黄金箱
    Ghost_Box = 124             // 幽灵箱
}

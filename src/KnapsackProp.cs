/// <summary>
/// 背包物品，物品数值为背包物品id（服务器背包json的键，见GamePlayData.DealKnapsackInfoMessage）
/// 小于100的为背包分类
/// </summary>
public enum KnapsackProp
{
    Unknown = 0,                // 未选择分类
    All = 1,                    // 全部
    Prop = 2,                   // 道具
    Box = 3,                    // 宝箱
    Rune = 4,                   // 符文
    Package = 5,                // 礼包

    ChangeName = 101,           // 改名卡
    SmallHorn = 102,            // 小喇叭
    ResurrectionCard = 103,     // 无损复活卡
    DoubleExp_Day3 = 104,       // 双倍经验卡（3天）
    DoubleExp_Day7 = 105,       // 双倍经验卡（7天）
    DoubleExp_Times = 106,      // 双倍经验卡（次数）

    Rune_A = 111,               // 符文A
    Rune_B = 112,               // 符文B
    Rune_C = 113,               // 符文C
    Rune_D = 114,               // 符文D
    Rune_R = 115,               // 符文R
    Rune_S = 116,               // 符文S
    Rune_Dusty = 117,           // 符文尘

    Bronze_Box = 121,           // 青铜箱
    Silver_Box = 122,           // 白银箱
    Gold_Box = 123,             // 黄金箱
    Ghost_Box = 124,            // 幽灵箱

    CommonRaffleTickets = 131,  // 普通抽奖券
    SupperRaffleTickets = 132   // 高级抽奖券
}

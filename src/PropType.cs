/// <summary>
/// 局内道具类型，数值为Props_*表的行序（从1开始，GamePlayData中(PropType)(index + 1)），即propData[mode]的键
/// </summary>
public enum PropType
{
    SpeedUp = 1,            // 加速
    LifeforcePotion = 2,    // 生命药水
    EnergyPotion = 3,       // 能量药水
    PoisonPotion = 4,       // 毒药
    BlindPotion = 5,        // 视野诅咒
    Polymorph = 6,          // 变身
    SlowPotion = 7,         // 减速药水
    banana = 8,             // 香蕉
    Bomb = 9,               // 炸弹
    Cobweb = 10,            // 蛛网
    InvisblePotion = 11,    // 隐身药水
    OracleElixir = 12,      // 神谕药剂
    ReversalPotion = 13     // 方向诅咒
}

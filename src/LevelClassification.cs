/// <summary>
/// 角色界面按角色等级分类
/// 等级段的数值为该段的第一个等级（Role中第i个等级toggle为(i - 1) + (int)lvc，分段见RoleManager.GetRoleLevelClassificationByLevel）
/// </summary>
public enum LevelClassification
{
    NULL = 0,                               // 未选择
    Special_NoLevelComelete = -1,           // 特殊角色（等级 <= 0）
    AllRole = -2,                           // 所有角色
    LevelOne_LevelFive = 1,                 // 1-6级
    LevelSix_LevelTen = 7,                  // 7-12级
    LevelEleven_LevelFifteen = 13,          // 13-18级
    LevelSixteen_LevelTwenty = 19,          // 19-24级
    LevelTwenty_One_LevelTwenty_Five = 25   // 25级以上
}

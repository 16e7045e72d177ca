/// <summary>
/// 角色技能，数值为skill表id（GamePlayData.SkillDic的键）
/// 大于0为技能，0为已解锁的空槽位，小于0为未解锁槽位
/// </summary>
public enum SkillType
{
    /// <summary>
    /// 槽位未解锁
    /// </summary>
    Lock = -1,
    /// <summary>
    /// 槽位已解锁，未装备技能
    /// </summary>
    None = 0,
    /// <summary>
    /// 灵敏：缩短蛛网困住时间（SkillDic[1]）
    /// </summary>
    lingmin = 1,
    /// <summary>
    /// 坚韧：概率躲开蛛网（SkillDic[2]）
    /// </summary>
    jianren = 2,
    /// <summary>
    /// 持久：持续恢复能量（SkillDic[4]）
    /// </summary>
    chijiu = 4,
    /// <summary>
    /// 鹰眼：视野加成（SkillDic[5]）
    /// </summary>
    yingyan = 5,
    /// <summary>
    /// 恶魔：变身时间加成（SkillDic[6]）
    /// </summary>
    emo = 6,
    /// <summary>
    /// 盗贼：开宝箱能量加成（SkillDic[8]）
    /// </summary>
    daozei = 8,
    /// <summary>
    /// 导航：概率显示天使方向（SkillDic[9]）
    /// </summary>
    daohang = 9,
    /// <summary>
    /// 地图：概率显示鬼头方向（SkillDic[10]）
    /// </summary>
    ditu = 10,
    /// <summary>
    /// 贪婪：结算金币加成
    /// </summary>
    tanlan = 11,
    /// <summary>
    /// 精神：结算经验加成
    /// </summary>
    jingshen = 12
}

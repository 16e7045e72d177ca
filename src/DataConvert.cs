/*
 * Defines plain data holders with public fields and no behavior: daily tasks and liveness rewards,
 * ladder ranks, guidance tuning values, shop items, playable roles, rank rows, roles the player
 * owns, and a per-player match result. Callers create them empty and then fill and read the fields
 * directly. Several classes describe rewards as up to three type and amount pairs kept in separate
 * numbered fields.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 每日任务信息类
/// </summary>
public class DailyTaskInfo
{
    public int id;
    public string taskTitle;
    public string taskDes;
    public string iconString;
    public int taskRewardNum;
    public int targetNum;
    public int rewardLiveness;
    public RewardType rewardType;
    public int nowProgress;
    public bool isGotDailyTaskReward;
    public bool isCompleteDailyTask;
    public DailyTaskInfo() { }
}

/// <summary>
/// 每日活跃度信息类
/// </summary>
public class DailyLivenessInfo
{
    public int id;
    public string desc;
    public int activity;
    /// <summary>
    /// The three reward slots are separate numbered fields and not an array, so code that reads
    /// them has to handle each slot by name.
    /// </summary>
    public RewardType reward_type1;
    public int reward_num1;
    public RewardType reward_type2;
    public int reward_num2;
    public RewardType reward_type3;
    public int reward_num3;
    public bool isGot;
    public string iconString;
    public DailyLivenessInfo() { }
}


/// <summary>
/// 天梯等级信息类
/// </summary>
public class LadderLevel 
{
    public int id;
    public string rank_name;
    public int star_num;
    /// <summary>
    /// Uses the same three numbered reward slots as DailyLivenessInfo.
    /// </summary>
    public RewardType reward_type1;
    public int reward_num1;
    public RewardType reward_type2;
    public int reward_num2;
    public RewardType reward_type3;
    public int reward_num3;
    public string icon;
    public LadderLevel() { }
}

/// <summary>
/// 引导数据类
/// </summary>
public class GuidanceData
{
    public int battle_num;
    public float game_time;
    public float ai_normal_speed;
    public float ai_fast_speed;
    public float find_ghost_pro;
    public float find_angel_pro;
    public GuidanceData() { }
}

/// <summary>
/// 商店物品信息类
/// </summary>
public class ShopItemInfo
{
    public int ID;
    public int rewardNumber;
    public int costNumber;
    public int extRewardNumber;
    public int firstPurRewardNumber;
    public ShopItemType costType;
    public ShopItemType rewardType;
    public KnapsackProp propType;
    public string name;
    public string des;
    public string item;
    public string iconString;
    public int for_sale;
    public string store_type;
    public int index;  

    private int propOrCoinID;
    public ShopItemInfo() { }
}


/// <summary>
/// 角色信息
/// </summary>
public class RoleInfo
{
    public int id;
    public ShopItemType buyRoleCostType;
    public int price;
    public string  name,human_name,ghost_name;
    public int year;
    public int month;
    public int index;
    public string describute;
    public string tag;
    public LevelClassification lvC;
    public int unlockLevel; //解锁所需挑战关。（注意是大关）
    public float faceScore;//颜值评分。
    /// <summary>
    /// Each stat array is allocated with a fixed length of 4, and faceScoreShow with 3, so indexes
    /// 0 to 3 (0 to 2 for faceScoreShow) are valid on a new instance; assigning an array of another
    /// length changes that range.
    /// </summary>
    public float[] addInitalHp = new float[4];
    public float[] addInitalEnergy = new float[4];
    public float[] eneyerConsumptiReduct= new float[4];
    public float[] openBoxTimeReduct = new float[4];
    public float[] addInitalHpshow = new float[4];
    public float[] addInitalEnergyShow = new float[4];
    public float[] eneyerConsumptiReductShow = new float[4];
    public float[] openBoxTimeReductShow = new float[4];
    public float[] faceScoreShow = new float[3];
    public bool isSpecialRole;//是否具有特殊技能
    public int specialIndex;//特殊技种类
    /// <summary>
    /// Starts with three entries, all SkillType.Lock, so indexes 0 to 2 can be used at once; the 3
    /// passed to the constructor only sets the initial capacity.
    /// </summary>
    public List<SkillType> skillList = new List<SkillType>(3) { SkillType.Lock, SkillType.Lock, SkillType.Lock };//角色携带技能
    /// <summary>
    /// Stays -1 on a new instance until an unlock skill id is assigned.
    /// </summary>
    public int unLockSkillID = -1;
    public int runeOne;
    public int runeTwo;
    public int runeThree;
    public string roleType;
    public int roleLevel;//角色品级
    public int propSlotNum;//角色携带道具个数
    public int rune_return;
    public string unLockSkillName;
}

/// <summary>
/// 排行榜条目信息类
/// </summary>
public class RankItemInfo
{
    public string place;
    public string nickName;
    public int rankNumber;
    public int time;
    public string country;
    public int ladderId;
    public int ladderStar;
}

/// <summary>
/// 玩家拥有角色信息
/// </summary>
public class OwnRoleInfo
{
    public int lv;
    public int roleId;
    /// <summary>
    /// Null until assigned, because the field has no initializer.
    /// </summary>
    public int[] skillIdList;
}

/// <summary>
/// 游戏结算信息
/// </summary>
public class GameResultData
{
    public int playerId;
    public int cc;
    public int ac;
    public int cps;
    public int aps;
    public int cts;
    public int ats;
    public int propNum;
    public int powerNum;
    public int flashNum;
    public int reliveOtherPlayerNum;
    public int deadNum;
    public int rank;
    public float gameTime;
    public float endHp;
    public bool winOrLose;
    public int beGhostTimes;
    /// <summary>
    /// Declared as object[], so entries of any type can be stored and readers must cast each
    /// element.
    /// </summary>
    public object[] endRank;
    public string country;
    public string region;
    public string nickName;
    public int selectedRoleID;
    public int playerNum;
    public Team team;
    public bool isMiddlePlayer;
    public int killNum;
    public int ae;
    public int cl;
    public int ghostNum;
    public float integral;
    public int teamPhotonID;
    public int killGhostNum;
    public int allHuntKillNum;
    public int huntGameLevel;
    public KnapsackProp boxType;
    public int boxNum;
    public int pldid;
    public int pldst;
    public int ldast;
    public int nldid;
    public int nldst;
    /// <summary>
    /// Each of the three skill fields starts as SkillType.Lock, the same value that fills the
    /// default slots of RoleInfo.skillList.
    /// </summary>
    public SkillType skill1 = SkillType.Lock;//角色携带技能
    public SkillType skill2 = SkillType.Lock;//角色携带技能
    public SkillType skill3 = SkillType.Lock;//角色携带技能

}

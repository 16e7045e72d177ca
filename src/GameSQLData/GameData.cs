/*
 * Holds the data shapes used across the game: match and rule tuning, a player's profile, friends,
 * sign-in, hunt mode, runes, backpack, shop and lottery records, and a set of table-row classes in
 * the GameSQLData namespace. Nearly all members are public fields or auto-properties with no
 * logic, so the values are whatever the caller fills in. The one calculation is in GameData. It
 * adds per-role bonuses to the base MaxHp and MaxEnergy by looking up the player's selected role
 * in the GamePlayData singleton. Level, Lottery and SuperLotteryCost each exist twice, once at
 * global scope and once in GameSQLData, with different members.
 */
using Peekaboo;
using System.Collections.Generic;

/// <summary>
/// 匹配 房间数据
/// </summary>
public class GameMatchData
{
    public int PlayerNum;
    public int WaitngTime;
    public int ExitTime;
    public int ShowTimeMin;
    public int ShowTimeMax;
    public int AdditiveTime;
    public int GameTime;
    public float MinAINum;
}
/// <summary>
/// Rule values for one game. Count-like entries such as TeamLightingNum, C4NumMax, GhostNum and
/// BoxNumMax are floats, so callers that use them as counts or loop bounds must convert them.
/// Besides the public fields, it has two private speed slots and two guidance-AI speeds with
/// defaults.
/// </summary>
public class GameData
{
    public float MaxHp;
    public float MaxEnergy;
    public float NormalSpeed;
    public float InitialEnergy;
    public float FastSpeed;
    public float GhostHealthLostPerSec;
    public float TurnToGhostHealthLost;
    public float EnergyConsumptionPerSec;
    public float EnergyRegenerationPerBean;
    public float RenewalofTools;
    public float RenewaloBean;
    public float OpenBoxTime;
    public float RenewalofLighting;
    public float TeamLightingNum;
    public float DamageofLighting;
    public float C4NumMax;
    public float RebornTime;
    public float DizzyTime;
    public float SecondTransformTime;
    public float EnergyRecoverPerSec;
    public float OpenLightingTime;
    public float LightingDamage;
    public float LightingNumMax;
    public float BornInvincibleTime;
    public float ReviveTime;
    public float ReviveInvincibleTime;
    public float Team1GhostNum;
    public float Team2GhostNum;
    public float GhostDizzyTime;
    public float ReviveHPReduce;
    public float ReviveHP;
    public float GraveSpeed;
    public float DayTime;
    public float NightTime;
    public float InitialHP;
    public float GhostNum;
    public float HumanNormalSpeed;
    public float HumanFastSpeed;
    public float HumanEnergyConsumptionPerSec;
    public float HumanAttackedInvincibleTime;
    public float HumanAttackedFastSpeed;
    public float HumanAttackedFastSpeedTime;
    public float GhostNormalSpeed;
    public float GhostFastSpeed;
    public float GhostEnergyConsumptionPerSec;
    public float GhostCatchGetHP;
    public float GhostCatchLowSpeed;
    public float GhostCatchLowSpeedTime;
    public float GhostCatchDamage;

    public float BoxNumMax;
    public float BeanNumMax;
    public float SpeedDownPerTenHP;
    public float AISpeedUpNum;

    public float MaxHPAll;
    public float MaxEnergyAll;
    public float basicRepowerPerSecond;

    public float BasicGhostTime;
    public float DemonMarkNum;
    public float DemonMarkRebornTime;
    public float GetDemonMarkTime;
    public float RenewalofExpPotion;
    public float ExpPotionMaxNum;
    public float GetExpPotionTime;
    public float GhostDamage;
    public float AddExpPerTurn;
    public float AngelMarkNum;
    public float BanFullExpRebornTime;
    public float AngelSpeedUpNum;
    public int FullSightLevel;
    public float InitialInvincibleTime;

    /// <summary>
    /// This is separate from the public NormalSpeed field. getNormalSpeed returns only what
    /// setNormalSpeed last stored, and the value starts at 0, so a read before any set gives 0, not
    /// NormalSpeed.
    /// </summary>
    private float normalSpeedRead;

    public float getNormalSpeed()
    {
        return normalSpeedRead;
    }

    public void setNormalSpeed(float speed)
    {
        normalSpeedRead = speed;
    }

    /// <summary>
    /// Defaults to 5 when nothing assigns GuidanceAINormalSpeed. The property passes values
    /// straight through with no range check, so zero or negative values are kept as given.
    /// </summary>
    private float guidanceAINormalSpeed = 5;

    public float GuidanceAINormalSpeed
    {
        get
        {
            return guidanceAINormalSpeed;
        }
        set
        {
            guidanceAINormalSpeed = value;
        }
    }

    /// <summary>
    /// Defaults to 10, twice the guidance normal speed default, and is likewise unchecked.
    /// </summary>
    private float guidanceAiFastSpeed = 10;

    public float GuidanceAIFastSpeed
    {
        get
        {
            return guidanceAiFastSpeed;
        }
        set
        {
            guidanceAiFastSpeed = value;
        }
    }


    /// <summary>
    /// Works like normalSpeedRead: it is independent of the public FastSpeed field and stays 0
    /// until setFastSpeed runs.
    /// </summary>
    private float fastSpeedRead;

    public float getFastSpeed()
    {
        return fastSpeedRead;
    }

    public void setFastSpeed(float speed)
    {
        fastSpeedRead = speed;
    }
    /// <summary>
    ///  获取蜡烛生命值
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    public float getMaxHp(Player player)
    {
        // Looks up the player's selected role id in the role dictionary. The dictionary indexer
        // throws KeyNotFoundException for a missing id. A null player or player info fails with
        // NullReferenceException before that.
        RoleInfo mRoleInfo =
            GamePlayData.GetInstance().AllRoleInfoDic[player.getPlayerInfo().selectedPlayerID];
        // Adds the role's HP bonus for the level stored on the RoleInfo itself. For example, MaxHp
        // 100 with addInitalHp {0, 10, 20, 30} and roleLevel 2 gives 120. A level outside the
        // bonus collection's bounds throws.
        return MaxHp + mRoleInfo.addInitalHp[mRoleInfo.roleLevel];
    }
    /// <summary>
    /// 获取提灯能量
    /// </summary>
    /// <param name="player"></param>
    /// <returns></returns>
    public float getMaxMp(Player player)
    {
        // Uses the same lookup as getMaxHp and fails the same way on an unknown role id.
        RoleInfo mRoleInfo = GamePlayData.GetInstance().AllRoleInfoDic[player.getPlayerInfo().selectedPlayerID];
        // Unlike getMaxHp, the bonus index comes from selectedRoleLevel on the player info, not
        // from the RoleInfo's roleLevel. The two maxima use the same level only while those two
        // values match. For example, MaxEnergy 50 plus an addInitalEnergy entry of 5 gives 55.
        return MaxEnergy + mRoleInfo.addInitalEnergy[player.getPlayerInfo().selectedRoleLevel];
    }
  
}
   

/// <summary>
/// Profile snapshot of one account: currencies, per-mode statistics, owned items, ladder standing
/// and flags.
/// </summary>
public class PlayerInfo
{

    public int id;
    public int level;
    public int exp;
    public string playerName;
    public int coinNum;
    public int diamondNum;
    public int isInsideAccount;
    public int selectedPlayerID;
    public int winNumber_Single;//单人获胜场数
    public int intergral_Single;//单人匹积分
    public int playTimes_Single;//单人匹配游玩次数
    public int chapin_Single;//单人匹配查分线
    public int winNumber_Team;//组队获胜场数
    public int playTimes_Team;//组队游玩次数
    public int intergral_Team;//组队积分
    public int guideId;//当前已完成引导ID
    public int friendsNumLimit;
    public string timeStap;
    /// <summary>
    /// Starts as an empty array rather than null, so it can be iterated before any owned ids
    /// arrive. allReadySignDate, playerRoleSkills, playerGameRoleSkills and lotterys have no
    /// initializer and stay null until assigned.
    /// </summary>
    public int[] ownPeopleIdList = new int[0];//拥有的人物Id
    public ClientType clientType;//玩家客户端iOS,Android,PC
    public bool isBingdingEmail;
    public bool isBingdingPhone;
    public bool isBingdingAccount;
    public string country;//现居地
    public string region;//现居地
    public int rank_single;//人机模式显示排名
    public int rank_team;//组队模式显示排名
    public string inviteLink;//邀请码
    public int invitePeoplenumber;
    public int reWardCoinByInvite; // 有多少个reward
    public int[] allReadySignDate; // 已经签到过的日期
    public bool isFirstBuyCoin;
    public bool isContinueBuyCoin;
    public int winNumber_Hunt;
    public int playTimes_hunt;
    public int killNum_Hunt;
    public int rank_Hunt;
    public string huntModelVideoUrl;
    public string teamModelVideoUrl;
    public string dcgame;
    public int pts;
    public int rune_A_Number;
    public int rune_B_Number;
    public int rune_C_Number;
    public int rune_D_Number;
    public int rune_S_Number;
    public int rune_R_Number;
    public int bronze_Box_Number;
    public int silver_Box_Number;
    public int gold_Box_Number;
    public int ghost_Box_Number;
    public int Lottery_Num;
    public int SuperLottery_Num;
    //道具
    public int doubleExpCard_Day3_num;
    public int doubleExpCard_Day7_num;
    public int doubleExpCard_Times_num;

    public int commonRaffleTicketsNum;
    public int supperRaffleTicketsNum;

    public List<int> playerRoleSkills;
    public List<int> playerGameRoleSkills;
    public int playerDailyLiveness;//活跃度
    public int selectedRoleLevel;
    /// <summary>
    /// Ladder data comes in two id and star-count pairs: lastLadder_ID with lastLadder_starNUm, and
    /// ladder_ID with ladder_starNUm.
    /// </summary>
    public int lastLadder_ID;
    public int lastLadder_starNUm;
    public int ladder_ID;
    public int ladder_starNUm;
    public int ladderRank;

    public bool isFirst_600;
    public bool isFirst_3000;
    public bool isFirst_9800;
    public bool isFirst_19800;
    public bool isFirst_32800;
    public bool isFirst_64800;
    public string iiqr;
    public int expCardRemainingTime_Day;
    public int expCardRemainingTimes;
    public int playerOwnRuneDustyNum;
    public string lastCommentVersion;
    public bool isIos_Review;
    public int nlt;
    public int slt;
    public List<int> lotterys;



}
/// <summary>
/// Has the same four members as GameSQLData.BattleScore, but as fields instead of properties.
/// </summary>
public class RankInfo
{
    public int id;
    public string item;
    public int pm_range;
    public int tm_range;
}
/// <summary>
/// country defaults to an empty string, while sendPlayerName, message and region start as null. On
/// a fresh instance, only country can be used without a null check.
/// </summary>
public class MessageBoardData
{
    public int nowTime;
    public int oldTime;
    public string sendPlayerName;
    public string message;
    public string region;
    public string country = string.Empty;
}
/// <summary>
/// Holds both a single Probability and a probabilityMin to probabilityMax pair. Nothing here links
/// them, so whoever fills the object sets all three.
/// </summary>
public class EmpirPotionData
{
    public EmpirType empir;
    public float exp;
    public float Probability;
    public float probabilityMin;
    public float probabilityMax;
}

/// <summary>
/// Has members similar to the Props_PersonalMode and Props_TeamMode rows, but bufftype is an int
/// here and a float there. Copying across needs an explicit cast, which drops any fraction.
/// </summary>
public class PropData
{
    public string itemName;//道具名
    public string name;
    public int type;//道具是什么类别 1 是攻击道具 2是辅助道具 3 是完全道具  4 是增益道具
    public int target;//道具使用目标 0玩家自己  1 队友  2 敌人 3 自己队伍所有
    public float value1;//道具辅助值1
    public float value2;//道具辅助值2
    public float Probability;
    public PropType prop;
    public int bufftype;
}
#region 好友模块
/// <summary>
/// One friend or room-member entry. Room state (isReady, isRoomMaster, playerTeam) sits next to
/// profile data, and the three skill slots are separate fields, not a list.
/// </summary>
public class FriendData
{
    public bool friend;
    public int id;
    public string name;
    public string country;
    public string region;
    public int selectedRoleId;
    public FriendState state;
    public bool isReady;
    public bool isRoomMaster;
    public int photonId;
    public int map;
    public int level;
    public SkillType skill1;
    public SkillType skill2;
    public SkillType skill3;
    public int selectedRoleLevel;
    public Team playerTeam;
    public int playerItemIndex;
    public int ladderID;
    public int ladderStarNum;
}
public class FriendsData
{
    public List<FriendData> friendList;

    /// <summary>
    /// The constructor leaves friendList empty and non-null. The field is public, so later code can
    /// still replace it, including with null.
    /// </summary>
    public FriendsData()
    {
        friendList = new List<FriendData>();
    }
}

#endregion
#region 签到模块
public class SignInRewardData
{
    public int ID;
    public int DayNum;
    //道具类型
    public SignInRewardType RewardType;
    //显示的道具
    public int ShowNum;
    //最小值  |  表示的是每日签到
    public int NumMin;
    //最大值  |  表示的是连续签到
    public int NumMax;
}

/// <summary>
/// One day's entry: which day, and whether it has been signed in.
/// </summary>
public class SignInData
{
    public int day;
    public bool isSignIn;

}
#endregion

#region 生存猎场
/// <summary>
/// Every member is an int except nickName.
/// </summary>
public class SurvivalModeData
{
    public int rank;
    public string nickName;
    public int killPeopleNum;
    public int deadNum;
    public int photonId;
    public int continuousKillNum;
    public int nowHp;
}

public class HuntInfo
{
    public int playerId;
    public int photonId;
    public int rank;
    public int level;
    public int exp;
    public int killNum;
    public string nickName;
    public bool isDieNow;
    public int integral;
    public int killGhostNum;
    public int deadTimes;
    public int selectedRoleId;
    public bool isPlayerSpeaking;

    /// <summary>
    /// Starts with exactly three entries, each SkillType.Lock, so indexes 0 to 2 can be read or
    /// assigned on a new instance without adding first. The capacity argument 3 only presizes the
    /// list and does not limit its size.
    /// </summary>
    public List<SkillType> skillList = new List<SkillType>(3) {SkillType.Lock, SkillType.Lock, SkillType.Lock};
}

/// <summary>
/// The left and right sides each have an id, a nickname and a selected role id. killNum,
/// isFirstBlood and killerFaction describe the event as a whole.
/// </summary>
public class HuntKillDialogeData
{
    public int leftPlayerId;
    public string leftNickName;
    public int leftPlayerSelectedRoleID;
    public int killNum;
    public int rightPlayerId;
    public string rightPlayerNickName;
    public int rightPlayerSelectedRoleId;
    public bool isFirstBlood;
    public Faction killerFaction;
}
/// <summary>
/// level is the only int; the other per-level values are floats.
/// </summary>
public class HuntLevelData
{
    public int level;
    public float exp;
    public float visibility;
    public float repowerIncrement;
    public float bufftimeIncrement;
    public float safeExp;
    public float fogVisibility;
}
#endregion
#region 符文合成

public class RuneAnalyzeAndSynthesisData
{
    public int id;
    public string name;
    public int disenchant;
    public int enchant;
}

#endregion
#region 背包
/// <summary>
/// The four text members start as empty strings, so code can concatenate or compare them on a fresh
/// instance without null checks. knapsackPropNum and index start at 0.
/// </summary>
public class KnapsackItemInfo
{
    public KnapsackProp knapsackPpropEnum;
    public int knapsackPropNum;
    public string knapsackPropName = string.Empty;
    public string knapsackPropDes = string.Empty;
    public string iconString = string.Empty;
    public string type = string.Empty;
    public int index;
}
#endregion
#region 商店祈愿
/// <summary>
/// for_sale is an int, not a bool, so checks on it compare numbers. price is the only float member.
/// </summary>
public class ShopBuyFromServerInfo
{
    public int id;
    public string item;
    public string name;
    public int get_item;
    public int get_num;
    public int currency;
    public float price;
    public int index;
    public string description;
    public string iconString;
    public int for_sale;
    public string store_type;
}
#endregion

#region 生存模式开关信息
public class SurvivalKillPeopleDes
{
    public int id;
    public int kill_num;
    public string eng_des;
    public string chs_des;
}
#endregion
#region 酒馆
/// <summary>
/// Global-scope twin of GameSQLData.Level without unLockTips. Inside the GameSQLData namespace, an
/// unqualified Level resolves to the namespace version, so the two types are not interchangeable.
/// </summary>
public class Level
{
    public int level;
    public int exp;
    public int coin;
    public int diamond;
}
/// <summary>
/// quality is an int here but a string in GameSQLData.Lottery, so converting between the two needs
/// parsing.
/// </summary>
public class Lottery
{
    public int id;
    public int item;
    public int quality;
    public int num;
    public int chance;
}
/// <summary>
/// Has the same members as GameSQLData.SuperLotteryCost, but it is a separate type, so values must
/// be copied field by field.
/// </summary>
public class SuperLotteryCost
{
    public int times;
    public int cost_type;
    public int cost;
}
#endregion
/// <summary>
/// Every column is an auto-property. Values such as safe_point and polymorph_type are plain
/// strings, so any structure inside them has to be parsed by the caller.
/// </summary>
public class Map
{
    public int id { get; set; }
    public string name { get; set; }
    public string map_name { get; set; }
    public string game_mode { get; set; }
    public string polymorph_type { get; set; }
    public string safe_point { get; set; }
    public string map_type { get; set; }
}

namespace GameSQLData
{
    /// <summary>
    /// Table row with the same shape as RankInfo, using properties instead of fields.
    /// </summary>
    public class BattleScore
    {
        public int id { get; set; }
        public string item { get; set; }
        public int pm_range { get; set; }
        public int tm_range { get; set; }
    }
    public class Flag
    {
        public int id { get; set; }
        public string name { get; set; }
        public string item { get; set; }
    }
    /// <summary>
    /// Key-value row: item names a setting and value holds it as a float. Game_TeamMode has the
    /// identical shape.
    /// </summary>
    public class Game_PersonalMode
    {
        public int id { get; set; }
        public string item { get; set; }
        public float value { get; set; }
        public string remark { get; set; }
    }
    public class Game_TeamMode
    {
        public int id { get; set; }
        public string item { get; set; }
        public float value { get; set; }
        public string remark { get; set; }
    }
    /// <summary>
    /// Same item-value shape as the game tables, but without remark. Matching_TeamMode matches it.
    /// </summary>
    public class Matching_PersonalMode
    {
        public int id { get; set; }
        public string item { get; set; }
        public float value { get; set; }
    }
    public class Matching_TeamMode
    {
        public int id { get; set; }
        public string item { get; set; }
        public float value { get; set; }
    }
    public class Props_PersonalMode
    {
        public int id { get; set; }
        public string item { get; set; }
        public string name { get; set; }
        public int type { get; set; }
        public int target { get; set; }
        public float value1 { get; set; }
        public float value2 { get; set; }
        public float Probability { get; set; }
        public float bufftype { get; set; }
    }
    /// <summary>
    /// Differs from Props_PersonalMode only in the casing of BuffType, so code or mappings that
    /// match by name must use the right spelling for each table.
    /// </summary>
    public class Props_TeamMode
    {
        public int id { get; set; }
        public string item { get; set; }
        public string name { get; set; }
        public int type { get; set; }
        public int target { get; set; }
        public float value1 { get; set; }
        public float value2 { get; set; }
        public float Probability { get; set; }
        public float BuffType { get; set; }
    }
    /// <summary>
    /// Mixes auto-properties for catalog columns with public fields for role stats. price is a
    /// string even though cost_type is an enum.
    /// </summary>
    public class Role
    {
        public int id { get; set; }
        public string name { get; set; }
        public string ghost_name { get; set; }
        public string human_name { get; set; }
        public ShopItemType cost_type { get; set; }
        public string price { get; set; }
        public int index { get; set; }
        public string description { get; set; }
        public string tag { get; set; }
        public int unlockLevel;
        public int faceScore;
        public bool isSpecialRole;
        /// <summary>
        /// Each per-level array is created with four slots, so valid level indexes are 0 to 3
        /// unless a new array is assigned. Reading index 4 throws IndexOutOfRangeException.
        /// </summary>
        public float[] addInitalHp = new float[4];
        public float[] addInitalEnergy = new float[4];
        public float[] eneyerConsumptiReduct = new float[4];
        public float[] openBoxTimeReduct = new float[4];
        public float[] addInitalHpshow = new float[4];
        public float[] addInitalEnergyShow = new float[4];
        public float[] eneyerConsumptiReductShow = new float[4];
        public float[] openBoxTimeReductShow = new float[4];
        public float[] faceScoreShow = new float[4];
        public int runeOne;
        public int runeTwo;
        public int runeThree;
        public string roleType;
        public int specialIndex;
        public int rune_return;
    }
    /// <summary>
    /// Adds unLockTips to the members of the global Level.
    /// </summary>
    public class Level
    {
        public int level;
        public int exp;
        public int coin;
        public int diamond;
        public string unLockTips;
    }
    /// <summary>
    /// isGot and skillIcon sit beside the table columns, and the three unlock roles are separate
    /// fields rather than a list.
    /// </summary>
    public class Skill
    {
        public int id;
        public string name;
        public string description;
        public float value1;
        public float value2;
        public int unlock_role1;
        public int unlock_role2;
        public int unlock_role3;
        public bool isGot;
        public string skillIcon;
    }
    /// <summary>
    /// quality is a string here, unlike the int in the global Lottery.
    /// </summary>
    public class Lottery
    {
        public int id;
        public int item;
        public string quality;
        public int num;
        public int chance;
    }
    public class SuperLotteryCost
    {
        public int times;
        public int cost_type;
        public int cost;
    }

    /// <summary>
    /// Property names parallel SignInRewardData's fields: day to DayNum, reward_type to RewardType,
    /// show_num to ShowNum, min_num to NumMin and max_num to NumMax. reward_id has no counterpart
    /// there.
    /// </summary>
    public class Sighin
    {
        public int id { get; set; }
        public int day { get; set; }
        public SignInRewardType reward_type { get; set; }
        public int show_num { get; set; }
        public int min_num { get; set; }
        public int max_num { get; set; }
        public int reward_id { get; set; }
    }
}

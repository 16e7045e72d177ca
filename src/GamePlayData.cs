/*
 * Holds one shared game-wide state object with three kinds of data. The first is static tables
 * read from the local SQLite database: maps, per-mode match and game tuning, props, roles, skills,
 * levels, shop, sign-in, tasks, ladder and guidance. The second is the signed-in player's profile
 * and inventory, and the third is per-match results and matchmaking lists. LoadDbData reads the
 * tables in a fixed order after CreateInstance, and several loaders depend on earlier ones.
 * Methods such as PlayerRankInfoDeal, DealRoleInfoMessage, DealKnapsackInfoMessage, DealMissions
 * and GetAnnountmentData parse server JSON strings into the same fields. Most player properties
 * forward to one PlayerInfo object that ClearGameData replaces, and ClearGameData must run before
 * any repeated LoadDbData because most loaders use Dictionary.Add.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using cn.sharesdk.unity3d;

using LitJson;

using Peekaboo;

using UnityEngine;
using UnityEngine.UI;

using DG.Tweening;


using BehaviorDesigner.Runtime;

/// <summary>
/// A plain class (it derives from nothing) used as a singleton: CreateInstance makes the one object
/// and GetInstance hands it out. Nearly every collection is public or returned directly by a
/// getter, so UI and gameplay code read and change these objects in place rather than working on
/// copies.
/// </summary>
public class GamePlayData {
	/// <summary>
	/// Connection assigned from LoadingOnce at the start of LoadDbData. Every Load method queries
	/// through it, so none of them can run before LoadDbData has set it.
	/// </summary>
	private SQLiteDB dbManager;

	/// <summary>
	/// Maps whose game_mode lists "1": the key is the Map row's name column and the value is its
	/// map_name. The polymorph dictionary below pairs the same key with polymorph_type. The Team,
	/// Survival and Hunt groups that follow have the same layout and receive modes "2", "3" and
	/// "5".
	/// </summary>
	public Dictionary<string, string> mapsSingle = new Dictionary<string, string>();
	public Dictionary<string, string> mapsPolymorphSingle = new Dictionary<string, string>();
	/// <summary>
	/// Map names in the order the rows were read, so callers can pick a map by position.
	/// </summary>
	public List<string> mapIndexsSingle = new List<string>();

	public Dictionary<string, string> mapsTeam = new Dictionary<string, string>();
	public Dictionary<string, string> mapsPolymorphTeam = new Dictionary<string, string>();
	public List<string> mapIndexsTeam = new List<string>();

	public Dictionary<string, string> mapsSurvival = new Dictionary<string, string>();
	public Dictionary<string, string> mapsPolymorphSurvival = new Dictionary<string, string>();
	public List<string> mapIndexsSurvival = new List<string>();

	public Dictionary<string, string> mapsHunt = new Dictionary<string, string>();
	public Dictionary<string, string> mapsPolymorphHunt = new Dictionary<string, string>();
	public List<string> mapIndexsHunt = new List<string>();
	//----------------------------------------
	public Dictionary<string, List<MapUtils.MapPos>> safePointsSingle = new Dictionary<string, List<MapUtils.MapPos>>();
	public Dictionary<string, List<MapUtils.MapPos>> safePointsTeam = new Dictionary<string, List<MapUtils.MapPos>>();
	public Dictionary<string, List<MapUtils.MapPos>> safePointsSurvival = new Dictionary<string, List<MapUtils.MapPos>>();
	public Dictionary<string, List<MapUtils.MapPos>> safePointsHunt = new Dictionary<string, List<MapUtils.MapPos>>();
	public Dictionary<string, List<MapUtils.MapPos>> safePointsGuidance = new Dictionary<string, List<MapUtils.MapPos>>();
	//----------------------------------------
	public Dictionary<int, int> levelData = new Dictionary<int, int>();//等级与经验对应列表
	/// <summary>
	/// Full Level rows keyed by level. Loadlevel fills this dictionary alongside levelData, which
	/// keeps only the level-to-exp pairs.
	/// </summary>
	public Dictionary<int, GameSQLData.Level> levelDataDic = new Dictionary<int, GameSQLData.Level>();
	/// <summary>
	/// Lottery rows keyed by id. SuperLotteryCostDataDic below is keyed by the times column and
	/// SkillDic by skill id. None of these loaders clears its dictionary first; ClearGameData does
	/// that.
	/// </summary>
	public Dictionary<int, GameSQLData.Lottery> LotteryDataDic = new Dictionary<int, GameSQLData.Lottery>();
	public Dictionary<int, GameSQLData.SuperLotteryCost> SuperLotteryCostDataDic = new Dictionary<int, GameSQLData.SuperLotteryCost>();
	public Dictionary<int, GameSQLData.Skill> SkillDic = new Dictionary<int, GameSQLData.Skill>();
	//----------------------------------------
	private GameResultData gameResultData = new GameResultData();

	/// <summary>
	/// Per-match results keyed by playerId. The field starts null, so InitGameResultDataList must
	/// run before AddResultDataList, the team and rank getters, or setting IsEndGame to true in
	/// hunt mode, because all of them dereference it.
	/// </summary>
	private Dictionary<int, GameResultData> gameResultDataList;

	public bool isLoadingScene;

	/// <summary>
	/// All Map rows from the last LoadMap call; GetMap searches this list one item at a time.
	/// </summary>
	private List<Map> MapList = new List<Map>();

	/// <summary>
	/// Reads the whole Map table, then places each map into the per-mode dictionaries named in its
	/// comma-separated game_mode list, together with its parsed safe points. Names go in with
	/// Dictionary.Add, so calling this again without ClearGameData throws ArgumentException. A map
	/// name repeated within one mode also throws.
	/// </summary>
	public void LoadMap() {
		//添加多态地图寻路点。
		safePointsGuidance.Clear();

		List<Map> mapList = new List<Map>();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM Map;");
		while(query.Step()) {
			Map map = new Map();
			map.name = query.GetString("name");
			map.map_name = query.GetString("map_name");
			map.game_mode = query.GetString("game_mode");
			map.polymorph_type = query.GetString("polymorph_type");
			map.safe_point = query.GetString("safe_point");
			map.map_type = query.GetString("map_type");
			mapList.Add(map);
			// Each row passes the same list object, so once the loop ends MapList refers to
			// mapList itself and sees every row.
			SetMapList (mapList);
		}
		// The query is released before any text is parsed, so a parse exception in the loop below
		// happens after the release.
		query.Release();

		foreach(Map map in mapList) {
			string game_mode = map.game_mode;//游戏模式多态：1，2，3
			// game_mode holds comma-separated mode codes. For example "1,3" puts the map in both
			// the single and the survival groups. Codes other than 1, 2, 3 and 5 are ignored.
			string[] strArray1 = game_mode.Split(new char[] {','});
			//----------------------
			string safe_point = map.safe_point;
			// safe_point holds ';'-separated "x,y" pairs: "3,4;5,6" gives MapPos(3,4) and
			// MapPos(5,6). Each pair needs two integer parts. An empty segment, such as one after
			// a trailing ';', makes Convert.ToInt32 throw FormatException.
			string[] strArray2 = safe_point.Split(new char[] {';'});
			// One list is built per map and shared by every mode the map belongs to. Changing a
			// map's safe points through one mode's dictionary therefore changes them for the
			// others.
			List<MapUtils.MapPos> safeList = new List<MapUtils.MapPos>();
			foreach(string str in strArray2) {
				string[] strArray3 = str.Split(new char[]{',',});
				safeList.Add(new MapUtils.MapPos { x=Convert.ToInt32(strArray3[0]),y=Convert.ToInt32(strArray3[1])});
			}
			//----------------------
			foreach(string mode in strArray1) {
				// Names and polymorph types go in with Add, so duplicates throw. Safe points are
				// written through the indexer and replace any earlier value without an error.
				if("1".Equals(mode)) {
					mapsSingle.Add(map.name, map.map_name);
					mapsPolymorphSingle.Add(map.name, map.polymorph_type);
					mapIndexsSingle.Add(map.name);
					safePointsSingle[map.name] = safeList;
				} else if("2".Equals(mode)) {
					mapsTeam.Add(map.name, map.map_name);
					mapsPolymorphTeam.Add(map.name, map.polymorph_type);
					mapIndexsTeam.Add(map.name);
					safePointsTeam[map.name] = safeList;
				} else if("3".Equals(mode)) {
					mapsSurvival.Add(map.name, map.map_name);
					mapsPolymorphSurvival.Add(map.name, map.polymorph_type);
					mapIndexsSurvival.Add(map.name);
					safePointsSurvival[map.name] = safeList;
				} else if("5".Equals(mode)) {
					mapsHunt.Add(map.name, map.map_name);
					mapsPolymorphHunt.Add(map.name, map.polymorph_type);
					mapIndexsHunt.Add(map.name);
					safePointsHunt[map.name] = safeList;
				}
			}
		}
	}

	/// <summary>
	/// Null until CreateInstance runs.
	/// </summary>
	private static GamePlayData instance = null;

	/// <summary>
	/// Returns the stored instance without creating one, so any call made before CreateInstance
	/// gets null.
	/// </summary>
	public static GamePlayData GetInstance() {
		return instance;
	}

	private bool isEndGame;

	/// <summary>
	/// Setting this to true runs end-of-game side effects for the current mode; setting it to false
	/// only stores the flag. The setter runs on every assignment, so assigning true twice repeats
	/// the effects.
	/// </summary>
	public bool IsEndGame {
		get {
			return isEndGame;
		}
		set {
			isEndGame = value;
			if (isEndGame)
			{
				// Team modes: every non-null player known to PlayerManager gets endGameStopFlash.
				if(GetGameMode() == GameMode.team || GetGameMode() == GameMode.teamFriend)
				{
					foreach (KeyValuePair<int, Peekaboo.Player> item in PlayerManager.getInstance().getPlayers())
					{
						if (item.Value != null)
						{
						   item.Value.endGameStopFlash();
						}
					}
				}
				// Hunt mode: hides the resurrection panel when its instance exists, then gives
				// every entry in gameResultDataList its final rank.
				if (GetGameMode() == GameMode.hunt) 
				{
					if (HuntGameModePanel.instance != null)
					{
						HuntGameModePanel.instance.HidePlayerResurrectionPanel(false);
					}

					// The empty list created here is replaced at once by ToList. The ranks written
					// below land on the same GameResultData objects held in gameResultDataList,
					// because the list holds references to them.
					List<GameResultData> endGameResulltDataList = new List<GameResultData>();
					endGameResulltDataList = gameResultDataList.Values.ToList();
					// Sorts by integral, highest first, and breaks ties by teamPhotonID, also
					// highest first. The integral comparison is doubled so that it outweighs the
					// tie-break term. Example: integrals 50 and 30 give -2, plus at most ±1 from
					// the team term, so the 50-point entry stays ahead.
					endGameResulltDataList.Sort((GameResultData temp1, GameResultData temp2) => {
						return  temp2.integral.CompareTo(temp1.integral) * 2 + temp2.teamPhotonID.CompareTo(temp1.teamPhotonID);
					});
					// Ranks are 1-based positions in the sorted list, so the top entry gets rank
					// 1.
					for (int i = 0; i < endGameResulltDataList.Count; i++) 
					{
						endGameResulltDataList[i].rank = i + 1;
					}
				}
			}
		}
	}

	/// <summary>
	/// Copies the listed fields of grd into the private gameResultData one at a time, so later
	/// edits to grd do not reach it. Fields not assigned here, such as team, integral or
	/// teamPhotonID, keep whatever gameResultData already held.
	/// </summary>
	public void setGameResult(GameResultData grd) {
		gameResultData.ac = grd.ac;
		gameResultData.aps = grd.aps;
		gameResultData.ats = grd.ats;
		gameResultData.cc = grd.cc;
		gameResultData.cps = grd.cps;
		gameResultData.cts = grd.cts;
		gameResultData.deadNum = grd.deadNum;
		gameResultData.flashNum = grd.flashNum;
		gameResultData.powerNum = grd.powerNum;
		gameResultData.propNum = grd.propNum;
		gameResultData.reliveOtherPlayerNum = grd.reliveOtherPlayerNum;
		gameResultData.playerId = grd.playerId;
		gameResultData.rank = grd.rank;
		gameResultData.gameTime = grd.gameTime;
		gameResultData.endHp = grd.endHp;
		gameResultData.winOrLose = grd.winOrLose;
		gameResultData.beGhostTimes = grd.beGhostTimes;
		gameResultData.endRank = grd.endRank;
		gameResultData.country = grd.country;
		gameResultData.region = grd.region;
		gameResultData.nickName = grd.nickName;
		gameResultData.selectedRoleID = grd.selectedRoleID;
		gameResultData.playerNum = grd.playerNum;
	}

	/// <summary>
	/// Registers a player's result only once: the first entry for a playerId is kept and later ones
	/// are ignored. The logged text is diagnostic output only.
	/// </summary>
	public void AddResultDataList(GameResultData grd) {
		if (!gameResultDataList.ContainsKey(grd.playerId)) {
			UnityEngine.Debug.LogError("playerId:\t" + grd.playerId + "\nickName:\t" + grd.nickName
										+ "\trank:\t" + grd.rank + "\flashNum:\t" + grd.flashNum + "\fdeadNum:\t" + grd.deadNum
										+ "\reliveOtherPlayerNum:\t" + grd.reliveOtherPlayerNum + "\rgameTime:\t" + grd.gameTime
										+ "\rpropNum:\t" + grd.propNum + "\rpowerNum:\t" + grd.powerNum + "\rendHp:\t" + grd.endHp
										+ "\rae" + grd.ae
										+ "\rcl" + grd.cl
										);
			gameResultDataList.Add(grd.playerId, grd);
		}
	}

	/// <summary>
	/// Returns the live dictionary, not a copy, so a caller that changes it changes the stored
	/// results.
	/// </summary>
	public Dictionary<int, GameResultData> GetResultDataList() {
		return gameResultDataList;
	}

	/// <summary>
	/// Collects the results whose winOrLose is true into a new dictionary that holds the same
	/// result objects; GetGameResultDataList_TeamB takes the false ones. GetTeamA and GetTeamB
	/// instead split by the team field.
	/// </summary>
	public Dictionary<int, GameResultData> GetGameResultDataList_TeamA() {
		Dictionary<int, GameResultData> newGameResultDataList = new Dictionary<int, GameResultData>();
		foreach (KeyValuePair<int, GameResultData> item in gameResultDataList) {
			if (item.Value.winOrLose) {
				newGameResultDataList.Add(item.Key, item.Value);
			}
		}
		return newGameResultDataList;
	}

	public Dictionary<int, GameResultData> GetGameResultDataList_TeamB() {
		Dictionary<int, GameResultData> newGameResultDataList = new Dictionary<int, GameResultData>();
		foreach (KeyValuePair<int, GameResultData> item in gameResultDataList) {
			if (item.Value.winOrLose == false) {
				newGameResultDataList.Add(item.Key, item.Value);
			}
		}
		return newGameResultDataList;
	}

	/// <summary>
	/// Splits by the team field: left here, right in GetTeamB. A result with any other team value
	/// appears in neither.
	/// </summary>
	public Dictionary<int, GameResultData> GetTeamA() {
		Dictionary<int, GameResultData> teamAResultList = new Dictionary<int, GameResultData>();
		foreach (KeyValuePair<int, GameResultData> item in gameResultDataList) {
			if (item.Value.team == Team.left) {
				teamAResultList.Add(item.Key, item.Value);
			}
		}
		return teamAResultList;
	}

	public Dictionary<int, GameResultData> GetTeamB() {
		Dictionary<int, GameResultData> teamBResultList = new Dictionary<int, GameResultData>();
		foreach (KeyValuePair<int, GameResultData> item in gameResultDataList) {
			if (item.Value.team == Team.right) {
				teamBResultList.Add(item.Key, item.Value);
			}
		}
		return teamBResultList;
	}

	/// <summary>
	/// Finds the entry whose playerId equals PlayerID. When none matches it returns a new empty
	/// GameResultData rather than null, so callers can read fields without a null check.
	/// </summary>
	public GameResultData GetSelfGameResult() {
		foreach (KeyValuePair<int, GameResultData> item in gameResultDataList) {
			if (PlayerID == item.Value.playerId) {
				return item.Value;
			}
		}
		return new GameResultData();
	}

	/// <summary>
	/// Gathers every result with a rank of 4 or less, in dictionary enumeration order rather than
	/// rank order; ranks below 1 also pass the test. The Contains check keeps one object out of the
	/// list twice if it is stored under two keys.
	/// </summary>
	public List<GameResultData> GetFirstToForthResultData() {
		List<GameResultData> tempResultDatalist = new List<GameResultData>();
		foreach (KeyValuePair<int, GameResultData> item in gameResultDataList) {
			if (item.Value.rank <= 4 && !tempResultDatalist.Contains(item.Value)) {
				tempResultDatalist.Add(item.Value);
			}
		}
		return tempResultDatalist;
	}

	/// <summary>
	/// Replaces the result dictionary with a fresh empty one. Call it before a match's results are
	/// added, because gameResultDataList starts null.
	/// </summary>
	public void InitGameResultDataList() {
		gameResultDataList = new Dictionary<int, GameResultData>();
		gameResultDataList.Clear();
	}

	//游戏匹配数据
	public Dictionary<GameMode, GameMatchData> gameMatchData = new Dictionary<GameMode, GameMatchData>();

	//游戏开关属性数据
	public Dictionary<GameMode, GameData> gameData = new Dictionary<GameMode, GameData>();

	//加载地图数据
	private void SetMapList(List<Map> map) {
		// Stores the reference it is given, not a copy.
		MapList = map;
	}

	/// <summary>
	/// Searches by the name column and returns null when no map has that name. Only maps from the
	/// last LoadMap call can be found.
	/// </summary>
	public Map GetMap(string name) {
		foreach (Map item in MapList) {
			if (item.name == name) {
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Creates the singleton on the first call only; later calls keep the existing object and its
	/// data.
	/// </summary>
	public static void CreateInstance() {
		if (instance == null) {
			instance = new GamePlayData ();
		}
	}

	private bool isLogin = true;

	public bool IsLogin {
		get {
			return isLogin;
		}
		set {
			isLogin = value;
		}
	}

	/// <summary>
	/// Starts as unKnown, which has no entry in gameMatchData. Code that indexes gameMatchData by
	/// GetGameMode, such as AddmatchingPlayersInfo, therefore needs SetGameMode to run first.
	/// </summary>
	private GameMode gameMode = GameMode.unKnown;

	public void SetGameMode(GameMode gameMode) {
		this.gameMode = gameMode;
	}

	public GameMode GetGameMode() {
		return gameMode;
	}

	private bool isRegisterLogin;

	public bool ISRegisterLogin {
		get {
			return isRegisterLogin;
		}
		set {
			isRegisterLogin = value;
		}
	}

	//游戏属性数据
	public Dictionary<GameMode, Dictionary<int, PropData>> propData = new Dictionary<GameMode, Dictionary<int, PropData>>();

	//生存模式，杀人数字典
	public Dictionary<int, SurvivalKillPeopleDes> survivalKillPeopleDesInfoDic = new Dictionary<int, SurvivalKillPeopleDes>();

	/// <summary>
	/// A scratch reference that is reused, but each row gets a new object, so every dictionary
	/// entry is a separate instance.
	/// </summary>
	private SurvivalKillPeopleDes survivalKillPeopleDesInfo;

	/// <summary>
	/// Fills survivalKillPeopleDesInfoDic from MultiKillDisc, keyed by kill_num, and clears it
	/// first so the method can be called again. A repeated kill_num throws ArgumentException.
	/// </summary>
	public void LoadSurvivalDesKillData() {
		survivalKillPeopleDesInfoDic.Clear();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM MultiKillDisc;");
		while(query.Step()) {
			survivalKillPeopleDesInfo = new SurvivalKillPeopleDes();
			survivalKillPeopleDesInfo.id = query.GetInteger("id");
			survivalKillPeopleDesInfo.kill_num = query.GetInteger("kill_num");
			survivalKillPeopleDesInfo.chs_des = query.GetString("chs_des");
			survivalKillPeopleDesInfo.eng_des = query.GetString("eng_des");
			survivalKillPeopleDesInfoDic.Add(survivalKillPeopleDesInfo.kill_num, survivalKillPeopleDesInfo);
		}
		query.Release();
		// likeGoldKillNum takes the last key in the dictionary's enumeration. For a freshly filled
		// dictionary with no removals, that is the kill_num of the last row read. An empty table
		// makes Last() throw InvalidOperationException.
		likeGoldKillNum = survivalKillPeopleDesInfoDic.Keys.Last ();
	}

	//排版榜数据
	private RankInfo ranInfo;

	/// <summary>
	/// Flag table mapping name to item. LoadEnsign fills it, and setEnsignDict can replace it as a
	/// whole.
	/// </summary>
	private Dictionary<string, string> ensignDict = new Dictionary<string, string>();

	/// <summary>
	/// BattleScore rows keyed by id. LoadRanData does not clear this dictionary, so a second load
	/// without ClearGameData throws on the first repeated id.
	/// </summary>
	public Dictionary<int, RankInfo> RankInfoDic = new Dictionary<int, RankInfo>();

	/// <summary>
	/// Reads BattleScore into a temporary list, releases the query, then copies each row into a new
	/// RankInfo.
	/// </summary>
	public void LoadRanData() {
		List<GameSQLData.BattleScore> data = new List<GameSQLData.BattleScore> ();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM BattleScore;");
		while(query.Step()) {
			GameSQLData.BattleScore battleScore = new GameSQLData.BattleScore ();
			battleScore.id = query.GetInteger("id");
			battleScore.item = query.GetString("item");
			battleScore.pm_range = query.GetInteger("pm_range");
			battleScore.tm_range = query.GetInteger("tm_range");
			data.Add (battleScore);
		}
		query.Release();

		foreach (GameSQLData.BattleScore battleScore in data) {
			ranInfo = new RankInfo ();
			ranInfo.id = battleScore.id;
			ranInfo.item = battleScore.item;
			ranInfo.pm_range = battleScore.pm_range;
			ranInfo.tm_range = battleScore.tm_range;
			RankInfoDic.Add (ranInfo.id, ranInfo);
		}
	}

	/// <summary>
	/// Leaderboard rows rebuilt by each call to PlayerRankInfoDeal that has a non-empty jdKey. The
	/// getters below return these list objects themselves.
	/// </summary>
	private List<RankItemInfo> RankItmeListInfo_Singel = new List<RankItemInfo>();
	private List<RankItemInfo> RankItmeListInfo_Team = new List<RankItemInfo>();
	private List<RankItemInfo> RankItemListInfo_Hunt = new List<RankItemInfo>();
	private List<RankItemInfo> RankItemListInfo_Ladder = new List<RankItemInfo>();

	//接受项数据
	public List<RankItemInfo> GetRankItmeListInfo_Singel() {
		// Returns the stored list itself. PlayerRankInfoDeal clears and refills it in place, so a
		// reference held by a caller sees the new rows.
		return RankItmeListInfo_Singel;
	}

	public List<RankItemInfo> GetRankItmeListInfo_Team() {
		return RankItmeListInfo_Team;
	}

	public List<RankItemInfo> GetRankItmeListInfo_Hunt() {
		return RankItemListInfo_Hunt;
	}

	public List<RankItemInfo> GetRankItmeListInfo_Ladder() {
		return RankItemListInfo_Ladder;
	}

	//获取玩家排名
	public void PlayerRankInfoDeal(string jdKey, Action callBack, int isLocal = 0) {
		// Parses the rank JSON from the server into the player's own ranks and four leaderboard
		// lists, then calls callBack. With isLocal set to 1 it first turns the global HTTP shield
		// on and then ends it. A null or empty jdKey skips parsing and keeps the old lists, but
		// callBack still runs.
		if (isLocal == 1) {
			GlobalHttpUIShield.GetInstance().Shielding = true;
			GlobalHttpUIShield.GetInstance().ShieldEndWithOutStatusCode();
		}
		if (string.IsNullOrEmpty(jdKey)) {
			if (callBack != null) {
				callBack();
			}
			return;
		}

		UnityEngine.Debug.Log(jdKey);
		// All four lists are emptied before parsing, so a section that is empty or too short
		// leaves its list empty rather than holding old rows.
		RankItmeListInfo_Singel.Clear();
		RankItmeListInfo_Team.Clear();
		RankItemListInfo_Hunt.Clear();
		RankItemListInfo_Ladder.Clear();
		// The keys p, t, h, l, time and title are read without any check and cast directly, so
		// their JSON types must match the casts.
		JsonData jd = JsonMapper.ToObject(jdKey);
		PlayerRankSingle = (int)jd["p"];
		playerRankTeam = (int)jd["t"];
		Rank_Hunt = (int)jd["h"];
		Rank_Ladder = (int)jd["l"];
		int time = (int)jd["time"];
		string _title = (string)jd["title"];
		// The server time and title are passed on to ArchiveData for the rank screen.
		ArchiveData.GetInstance().SetTimeStepForRank(time);
		ArchiveData.GetInstance().SetTitleForRank(_title);
		// Each leaderboard section is a JSON string that holds a nested array. Serialising the
		// node and requiring more than 5 characters skips empty content: the text [] serialises,
		// with its quotes, to 4 characters and is ignored.
		if (JsonMapper.ToJson(jd["pmr"]).Length > 5) {
			// Splitting on "], [", "[[" and "]]" gives one chunk per row. Example: [["a", "b",
			// "c", 7.0], ["d", "e", "f", 9.0]] gives two chunks, the first being "a", "b", "c",
			// 7.0 with its quotes.
			string[] jdPmr = ((string)jd["pmr"]).Split(new string[] { "], [", "[[", "]]" },
						StringSplitOptions.RemoveEmptyEntries);
			UnityEngine.Debug.Log("排行榜geren bu 为空");
			foreach (string item in jdPmr) {
				// Each chunk is split on commas, quotes and spaces, with empty pieces removed.
				// That gives name, country, place and a numeric rank, which in the example above
				// are a, b, c and 7.0.
				string[] itmeInfo = item.Split(new char[] { ',', '"', ' ' }, StringSplitOptions.RemoveEmptyEntries);
				RankItemInfo tempData = new RankItemInfo();
				// Regex.Unescape turns backslash escape sequences left in each field back into
				// characters.
				tempData.nickName = System.Text.RegularExpressions.Regex.Unescape(itmeInfo[0]);
				tempData.country = System.Text.RegularExpressions.Regex.Unescape(itmeInfo[1]);
				tempData.place = System.Text.RegularExpressions.Regex.Unescape(itmeInfo[2]);
				// The rank arrives as a number that may carry a fraction, so it goes through
				// Convert.ToSingle and is then truncated to an int: 7.0 becomes 7.
				tempData.rankNumber = (int)Convert.ToSingle(itmeInfo[3].ToString());

				RankItmeListInfo_Singel.Add(tempData);

				UnityEngine.Debug.Log(" Single\t" + tempData.nickName + "         " + tempData.place + "        "
				+ tempData.rankNumber + "      " + PlayerRankSingle);
			}
		}
		if (JsonMapper.ToJson(jd["tmr"]).Length > 5) {
			UnityEngine.Debug.Log("排行榜 tuandui bu 为空");
			string[] jdtmr = ((string)jd["tmr"]).Split(new string[] { "], [", "[[", "]]" },
						StringSplitOptions.RemoveEmptyEntries);
			foreach (string item in jdtmr) {
				string[] itmeInfo = item.Split(new char[] { ',', '"', ' ' }, StringSplitOptions.RemoveEmptyEntries);
				RankItemInfo tempData = new RankItemInfo();
				tempData.nickName = System.Text.RegularExpressions.Regex.Unescape(itmeInfo[0]);
				tempData.country = System.Text.RegularExpressions.Regex.Unescape(itmeInfo[1]);
				tempData.place = System.Text.RegularExpressions.Regex.Unescape(itmeInfo[2]);
				tempData.rankNumber = (int)Convert.ToSingle(itmeInfo[3].ToString());

				RankItmeListInfo_Team.Add(tempData);

				UnityEngine.Debug.Log(" Team\t" + tempData.nickName + "         " + tempData.place + "        "
				+ tempData.rankNumber + "     " + playerRankTeam);
			}
		}
		if (JsonMapper.ToJson(jd["hmr"]).Length > 5) {
			UnityEngine.Debug.Log("排行榜 狩猎模式 不 为空");
			string[] jdhm = ((string)jd["hmr"]).Split(new string[] { "], [", "[[", "]]" },
						StringSplitOptions.RemoveEmptyEntries);
			foreach (string item in jdhm) {
				string[] itmeInfo = item.Split(new char[] { ',', '"', ' ' }, StringSplitOptions.RemoveEmptyEntries);
				RankItemInfo tempData = new RankItemInfo();
				tempData.nickName = System.Text.RegularExpressions.Regex.Unescape(itmeInfo[0]);
				tempData.country = System.Text.RegularExpressions.Regex.Unescape(itmeInfo[1]);
				tempData.place = System.Text.RegularExpressions.Regex.Unescape(itmeInfo[2]);
				tempData.rankNumber = (int)Convert.ToSingle(itmeInfo[3].ToString());
				RankItemListInfo_Hunt.Add(tempData);
				UnityEngine.Debug.Log(" 狩猎模式\t" + tempData.nickName + "         " + tempData.place + "        "
				+ tempData.rankNumber + "     " + playerRankTeam);
			}
		} else {
			UnityEngine.Debug.Log("排行榜 生存模式  为空");
		}
		//----------------
		if (JsonMapper.ToJson(jd["ldr"]).Length > 5) {
			// Ladder rows carry five fields: the fourth becomes ladderId and the fifth ladderStar,
			// in place of rankNumber.
			UnityEngine.Debug.Log("排行榜 天梯 不 为空");
			string[] jdhm = ((string)jd["ldr"]).Split(new string[] { "], [", "[[", "]]" },
						StringSplitOptions.RemoveEmptyEntries);
			foreach (string item in jdhm) {
				string[] itmeInfo = item.Split(new char[] { ',', '"', ' ' }, StringSplitOptions.RemoveEmptyEntries);
				RankItemInfo tempData = new RankItemInfo();
				tempData.nickName = System.Text.RegularExpressions.Regex.Unescape(itmeInfo[0]);
				tempData.country = System.Text.RegularExpressions.Regex.Unescape(itmeInfo[1]);
				tempData.place = System.Text.RegularExpressions.Regex.Unescape(itmeInfo[2]);
				//----------
				tempData.ladderId = (int)Convert.ToSingle(itmeInfo[3].ToString());
				tempData.ladderStar = (int)Convert.ToSingle(itmeInfo[4].ToString());
				RankItemListInfo_Ladder.Add(tempData);
				UnityEngine.Debug.Log(" 天梯\t" + tempData.nickName + " " + tempData.place + " " + tempData.ladderId + " " + tempData.ladderStar + " ");
			}
		}
		// callBack runs only after all four sections have parsed; an exception during parsing
		// means it never runs.
		if (callBack != null) {
			callBack();
		}
	}

	/// <summary>
	/// Every Role row as a RoleInfo keyed by id. LoadRoleData fills it without clearing it first;
	/// ClearGameData clears it.
	/// </summary>
	public Dictionary<int, RoleInfo> AllRoleInfoDic = new Dictionary<int, RoleInfo>();

	/// <summary>
	/// Roles whose tag is exactly "crown". LoadRoleData clears this list before refilling it.
	/// </summary>
	public List<RoleInfo> GetCrownRoleList = new List<RoleInfo>();

	private RoleInfo roleInfo;

	public Dictionary<int, object[]> allPlayerInfoDict;

	/// <summary>
	/// Reads the Role table into GameSQLData.Role rows, releases the query, then builds one
	/// RoleInfo per row. It needs RoleManager's instance, which supplies each role's level class
	/// from its unlock level. It must run before LoadSkill, which indexes AllRoleInfoDic by role
	/// id.
	/// </summary>
	public void LoadRoleData() {
		GetCrownRoleList.Clear();
		List<GameSQLData.Role> data = new List<GameSQLData.Role> ();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM Role;");
		while(query.Step()) {
			GameSQLData.Role role = new GameSQLData.Role ();
			role.id = query.GetInteger("id");
			role.name = query.GetString("name");
			role.human_name = query.GetString("human_name");
			role.ghost_name = string.Empty;
			role.index = query.GetInteger("index");
			role.cost_type = (ShopItemType)query.GetInteger("cost_type");
			role.description = query.GetString("description");
			role.price = query.GetString("price");
			role.tag = query.GetString("tag");
			role.unlockLevel = query.GetInteger("unlock_level");
			//-----
			role.addInitalHp[0] = (float)query.GetDouble("add_initial_hp");
			role.addInitalHp[1] = (float)query.GetDouble("add_initial_hp1");
			role.addInitalHp[2] = (float)query.GetDouble("add_initial_hp2");
			role.addInitalHp[3] = (float)query.GetDouble("add_initial_hp3");
			//-----
			role.addInitalEnergy[0] = (float)query.GetDouble("add_initial_energy");
			role.addInitalEnergy[1] = (float)query.GetDouble("add_initial_energy1");
			role.addInitalEnergy[2] = (float)query.GetDouble("add_initial_energy2");
			role.addInitalEnergy[3] = (float)query.GetDouble("add_initial_energy3");
			//-----
			role.eneyerConsumptiReduct[0] = (float)query.GetDouble("energy_consumption_reduce");
			role.eneyerConsumptiReduct[1] = (float)query.GetDouble("energy_consumption_reduce1");
			role.eneyerConsumptiReduct[2] = (float)query.GetDouble("energy_consumption_reduce2");
			role.eneyerConsumptiReduct[3] = (float)query.GetDouble("energy_consumption_reduce3");
			//-----
			role.openBoxTimeReduct[0] = (float)query.GetDouble("open_box_time_reduce");
			role.openBoxTimeReduct[1] = (float)query.GetDouble("open_box_time_reduce1");
			role.openBoxTimeReduct[2] = (float)query.GetDouble("open_box_time_reduce2");
			role.openBoxTimeReduct[3] = (float)query.GetDouble("open_box_time_reduce3");
			//-----
			role.faceScore = query.GetInteger("face_score");
			//------------------
			role.addInitalHpshow[0] = query.GetInteger("add_initial_hp_show");
			role.addInitalHpshow[1] = query.GetInteger("add_initial_hp_show1");
			role.addInitalHpshow[2] = query.GetInteger("add_initial_hp_show2");
			role.addInitalHpshow[3] = query.GetInteger("add_initial_hp_show3");
			//-----
			role.eneyerConsumptiReductShow[0] = query.GetInteger("energy_consumption_reduce_show");
			role.eneyerConsumptiReductShow[1] = query.GetInteger("energy_consumption_reduce_show1");
			role.eneyerConsumptiReductShow[2] = query.GetInteger("energy_consumption_reduce_show2");
			role.eneyerConsumptiReductShow[3] = query.GetInteger("energy_consumption_reduce_show3");
			//-----
			role.addInitalEnergyShow[0] = query.GetInteger("add_initial_energy_show");
			role.addInitalEnergyShow[1] = query.GetInteger("add_initial_energy_show1");
			role.addInitalEnergyShow[2] = query.GetInteger("add_initial_energy_show2");
			role.addInitalEnergyShow[3] = query.GetInteger("add_initial_energy_show3");
			//-----
			role.openBoxTimeReductShow[0] = query.GetInteger("open_box_time_reduce_show");
			role.openBoxTimeReductShow[1] = query.GetInteger("open_box_time_reduce_show1");
			role.openBoxTimeReductShow[2] = query.GetInteger("open_box_time_reduce_show2");
			role.openBoxTimeReductShow[3] = query.GetInteger("open_box_time_reduce_show3");
			//-----
			role.faceScoreShow[0] = query.GetInteger("face_score_show");
			role.faceScoreShow[1] = query.GetInteger("face_score_show1");
			role.faceScoreShow[2] = query.GetInteger("face_score_show2");
			role.faceScoreShow[3] = query.GetInteger("face_score_show3");
			//----
			role.isSpecialRole = query.GetInteger("is_special") == 1 ? true : false;
			role.specialIndex = query.GetInteger("is_special");
			//--------
			role.runeOne = query.GetInteger("rune_one");
			role.runeTwo = query.GetInteger("rune_two");
			role.runeThree = query.GetInteger("rune_three");
			//--------
			role.roleType = query.GetString("quality");
			//-------
			role.rune_return = query.GetInteger("rune_return");

			data.Add (role);
		}
		query.Release();

		// The second pass copies row fields onto RoleInfo and works out the price. The per-level
		// arrays are assigned as the same objects the rows hold.
		foreach (GameSQLData.Role role in data) {
			roleInfo = new RoleInfo();
			roleInfo.id = role.id;
			roleInfo.name = role.name;
			roleInfo.human_name = role.human_name;
			roleInfo.ghost_name = role.ghost_name;
			roleInfo.buyRoleCostType = role.cost_type;
			roleInfo.index = role.index;
			roleInfo.describute = role.description;
			roleInfo.tag = role.tag;
			roleInfo.unlockLevel = role.unlockLevel;
			//-----------
			roleInfo.addInitalHp = role.addInitalHp;
			//-----------
			roleInfo.addInitalEnergy = role.addInitalEnergy;
			//-----------
			roleInfo.eneyerConsumptiReduct = role.eneyerConsumptiReduct;
			//-----------
			roleInfo.openBoxTimeReduct = role.openBoxTimeReduct;
			//-----------
			roleInfo.faceScore = role.faceScore;
			//-----------
			roleInfo.addInitalHpshow = role.addInitalHpshow;
			//-----------
			roleInfo.eneyerConsumptiReductShow = role.eneyerConsumptiReductShow;
			//-----------
			roleInfo.addInitalEnergyShow = role.addInitalEnergyShow;
			//-----------
			roleInfo.addInitalEnergyShow = role.addInitalEnergyShow;
			//-----------
			roleInfo.faceScoreShow = role.faceScoreShow;
			//-----------
			roleInfo.openBoxTimeReductShow = role.openBoxTimeReductShow;
			//----------
			roleInfo.isSpecialRole = role.isSpecialRole;
			roleInfo.specialIndex = role.specialIndex;
			//-------------
			roleInfo.runeOne = role.runeOne;
			roleInfo.runeTwo = role.runeTwo;
			roleInfo.runeThree = role.runeThree;
			//-------------
			roleInfo.roleType = role.roleType;
			//-------
			roleInfo.lvC = RoleManager.GetInstance().GetRoleLevelClassificationByLevel(roleInfo.unlockLevel);
			//------
			roleInfo.rune_return = role.rune_return;

			string priceString = String.Empty;
			// The price column holds different data for each cost type, so each case turns it into
			// text that int.TryParse then converts into roleInfo.price.
			switch (roleInfo.buyRoleCostType) {
			// SignGet prices are "year-month" text. The parts before and after '-' become year and
			// month, and price becomes the month number, which GetNowMonthSignInRole later
			// compares with the current month. Example: "5-3" gives year 5, month 3 and price 3.
			case ShopItemType.SignGet:
				priceString = System.Convert.ToString(role.price); //月份
				string[] prices = priceString.Split('-');
				roleInfo.year = int.Parse(prices[0]);
				roleInfo.month = int.Parse(prices[1]);
				priceString = prices[1];
				break;
			case ShopItemType.SingleFightNumber:
			case ShopItemType.TeamFightNumber:
			case ShopItemType.FriendInvite:
			case ShopItemType.FirstBuyGive:
			case ShopItemType.Coin:
			case ShopItemType.Diamond:
				priceString = System.Convert.ToString(role.price); //胜利场数，钻石
				break;
			// RMB-priced roles get an empty string, so TryParse fails and price becomes 0. Cost
			// types not listed in the switch end up the same way.
			case ShopItemType.RMB:
				priceString = String.Empty; //后台付费
				break;
			}

			// TryParse writes 0 when it fails, so non-numeric text never throws here.
			int.TryParse(priceString, out roleInfo.price);

			// Roles whose tag is exactly "crown" (case-sensitive) are also added to
			// GetCrownRoleList.
			if (roleInfo.tag == "crown") {//皇室角色
				GetCrownRoleList.Add(roleInfo);
			}

			// Add throws on a repeated role id, which includes a second load without
			// ClearGameData.
			AllRoleInfoDic.Add(roleInfo.id, roleInfo);


		}
	}

	/// <summary>
	/// Returns the RoleInfo whose id matches, or null when there is none.
	/// </summary>
	public RoleInfo getSelectedRolePlayerInfoByID(int roleId) {
		foreach (RoleInfo item in AllRoleInfoDic.Values) {
			if (roleId == item.id) {
				return item;
			}
		}
		return null;
	}

	/// <summary>
	/// Searches RoleManager's role items rather than AllRoleInfoDic, comparing each item's
	/// roleInfo.id, and returns null when none matches.
	/// </summary>
	public RoleItem GetRoleItembyId(int roleid) {
		foreach (RoleItem item in RoleManager.GetInstance().GetAllRoleItemList()) {
			if (roleid == item.roleInfo.id) {
				return item;
			}
		}
		return null;
	}

	//等待玩家
	public Dictionary<int, FriendData> matchingPlayersInfo = new Dictionary<int, FriendData>();

	/// <summary>
	/// Set once the matching UI has been shown for a full single or team lobby, so later arrivals
	/// do not refresh it. ClearmatchingPlayersInfo resets it.
	/// </summary>
	private bool isInit;

	/// <summary>
	/// Adds a newly matched player and, once the lobby is complete, moves the current mode on to
	/// its next step. Duplicate ids are ignored, and nothing is added at all in singleFriend mode.
	/// </summary>
	public void AddmatchingPlayersInfo(FriendData data) {
		if (!matchingPlayersInfo.ContainsKey(data.id) && GetGameMode() != GameMode.singleFriend) {
			matchingPlayersInfo.Add(data.id, data);
			Debug.LogError(data.id + "\t" + data.name);

			// The lobby is complete when the player count equals the mode's PlayerNum in
			// gameMatchData, but hunt and huntFriend go ahead on every addition. The count is
			// compared first, so the current mode must have a gameMatchData entry. Example: with
			// PlayerNum 4 in single mode, the full waiting list appears when the fourth player
			// arrives.
			if (matchingPlayersInfo.Count == gameMatchData[GetGameMode()].PlayerNum ||
				GetGameMode() == GameMode.hunt || GetGameMode() == GameMode.huntFriend) {
				switch (GetGameMode()) {
				case GameMode.single:
					if (!isInit) {

						Matching_InGame.instance.matching_singel_New.
						GetComponent<Matching_Ing_Single_New>().UpdateWaitingSuccessItem2(new List<FriendData>(matchingPlayersInfo.Values));
						isInit = true;
					}
					break;
				case GameMode.team:
				case GameMode.teamFriend:
					if (!isInit) {
						Matching_InGame.instance.matching_Ing_Team_New.
						GetComponent<Matching_Ing_Team_New>().UpdateWaitingSuccessItem2(new List<FriendData>(matchingPlayersInfo.Values));
						isInit = true;
					}
					break;
				// Survival starts loading as soon as the lobby is full and does not use or change
				// isInit.
				case GameMode.survival:
					GameObject.FindObjectOfType<StartGameLoading>().StartLoadGameThings();
					break;
				case GameMode.hunt:
				case GameMode.huntFriend:
					// In hunt modes loading starts only when the added entry is the local player,
					// whatever the lobby size.
					if (data.id == PlayerID) {
						GameObject.FindObjectOfType<StartGameLoading>().StartLoadGameThings();
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// Resets both the lobby and the isInit guard, so the next full lobby updates the UI again.
	/// </summary>
	public void ClearmatchingPlayersInfo() {
		isInit = false;
		matchingPlayersInfo.Clear();
	}

	/// <summary>
	/// Hunting level rows keyed by level; LoadHuntLevel clears and refills this dictionary.
	/// </summary>
	public Dictionary<int, HuntLevelData> huntLevelDataLise = new Dictionary<int, HuntLevelData>();

	/// <summary>
	/// Rune rows keyed by id, each with disenchant and enchant values;
	/// LoadRuneAnalyzeAndSynthesisData clears and refills this dictionary.
	/// </summary>
	public Dictionary<int, RuneAnalyzeAndSynthesisData> runeAnalyzeAndSynthesisDataDic = new Dictionary<int, RuneAnalyzeAndSynthesisData>();

	private UIType uiJumpTo = UIType.MainInterface;

	public void PlayerDataClear() {
	}

	/// <summary>
	/// Backing store for most of the player properties below. ClearGameData replaces it with a new
	/// PlayerInfo, which resets every property that forwards to it.
	/// </summary>
	private PlayerInfo playerInfo = new PlayerInfo();

	public PlayerInfo getPlayerInfo() {
		return playerInfo;
	}

	private bool isInRoom;

	public bool IsInRoom {
		get { return isInRoom; }
		set { isInRoom = value; }
	}

	/// <summary>
	/// Forwards to playerInfo.id. The result lookups and the hunt matching check compare against
	/// this value to find the local player.
	/// </summary>
	public int PlayerID {
		get { return playerInfo.id; }
		set { playerInfo.id = value; }
	}

	//等级
	public int PlayerLevel {
		get { return playerInfo.level; }
		set { playerInfo.level = value; }
	}

	//经验
	public int PlayerExp {
		get { return playerInfo.exp; }
		set { playerInfo.exp = value; }
	}

	//游戏次数
	private int GameCount;

	public int GameCountNum {
		get { return GameCount; }
		set { GameCount = value; }
	}

	//昵称
	public string PlayerName {
		get { return playerInfo.playerName; }
		set { playerInfo.playerName = value; }
	}

	//金币
	public int PlayerCoinNumber {
		get { return playerInfo.coinNum; }
		set { playerInfo.coinNum = value; }
	}

	//钻石
	public int PlayerDiamondNummber {
		get { return playerInfo.diamondNum; }
		set { playerInfo.diamondNum = value; }
	}

	//掉线游戏
	public string DcGame {
		get { return playerInfo.dcgame; }
		set { playerInfo.dcgame = value; }
	}

	private bool isFirstPurchase;

	public bool IsFirstPurchased {

		get {
			return isFirstPurchase;
		}
		set {
			isFirstPurchase = value;
		}
	}

	private bool isSecondPurchase;

	public bool IsSecondPurchased {
		get {
			return isSecondPurchase;
		}
		set {
			isSecondPurchase = value;
		}
	}

	//购买
	public int Pts {
		get { return playerInfo.pts; }
		// Besides storing pts, the value 1 sets IsFirstPurchased and the value 2 sets
		// IsSecondPurchased. No value clears either flag.
		set {
			playerInfo.pts = value;
			if (playerInfo.pts == 1) {
				IsFirstPurchased = true;
			} else if (playerInfo.pts == 2) {
				IsSecondPurchased = true;
			}
		}
	}

	//最后评论的版本号
	public string LastCommentVersion {
		get { return playerInfo.lastCommentVersion; }
		set { playerInfo.lastCommentVersion = value; }
	}

	//初始转轮购买免费
	public List<int> Lotterys {
		get { return playerInfo.lotterys; }
		set { playerInfo.lotterys = value; }
	}

	//新手转轮次数
	public int Nlt {
		get { return playerInfo.nlt; }
		set { playerInfo.nlt = value; }
	}

	//剩余转盘次数
	public int Slt {
		get { return playerInfo.slt; }
		set { playerInfo.slt = value; }
	}

	//苹果审核状态
	public bool IsIos_Review {
		get { return playerInfo.isIos_Review; }
		set { playerInfo.isIos_Review = value; }
	}

	#region 魔法碎片，宝箱数量，免费抽角色数量，免费终极抽角色数量
	/// <summary>
	/// Whaos数量
	/// </summary>
	public int Rune_A_Number {
		get {
			return playerInfo.rune_A_Number;
		}
		set {
			playerInfo.rune_A_Number = value;
		}
	}

	/// <summary>
	/// Szorg数量
	/// </summary>
	public int Rune_B_Number {
		get {
			return playerInfo.rune_B_Number;
		}
		set {
			playerInfo.rune_B_Number = value;
		}
	}

	/// <summary>
	/// Verde数量
	/// </summary>
	public int Rune_C_Number {
		get {
			return playerInfo.rune_C_Number;
		}
		set {
			playerInfo.rune_C_Number = value;
		}
	}
	/// <summary>
	/// Ignis数量
	/// </summary>
	public int Rune_D_Number {
		get {
			return playerInfo.rune_D_Number;
		}
		set {
			playerInfo.rune_D_Number = value;
		}
	}

	/// <summary>
	/// Veneficus数量
	/// </summary>
	public int Rune_S_Number {
		get {
			return playerInfo.rune_S_Number;
		}
		set {
			playerInfo.rune_S_Number = value;
		}
	}

	/// <summary>
	/// Humanitas数量
	/// </summary>
	public int Rune_R_Number {
		get {
			return playerInfo.rune_R_Number;
		}
		set {
			playerInfo.rune_R_Number = value;
		}
	}

	/// <summary>
	/// 初级宝箱数量
	/// </summary>
	public int Bronze_Box_Number {
		get {
			return playerInfo.bronze_Box_Number;
		}
		set {
			playerInfo.bronze_Box_Number = value;
		}
	}

	/// <summary>
	/// 中级宝箱数量
	/// </summary>
	public int Silver_Box_Number {
		get {
			return playerInfo.silver_Box_Number;
		}
		set {
			playerInfo.silver_Box_Number = value;
		}
	}

	/// <summary>
	/// 高级宝箱数量
	/// </summary>
	public int Gold_Box_Number {
		get {
			return playerInfo.gold_Box_Number;
		}
		set {
			playerInfo.gold_Box_Number = value;
		}
	}

	/// <summary>
	/// 幽灵宝箱数量
	/// </summary>
	public int Ghost_Box_Number {
		get {
			return playerInfo.ghost_Box_Number;
		}
		set {
			playerInfo.ghost_Box_Number = value;
		}
	}

	/// <summary>
	/// 普通抽卡券
	/// </summary>
	public int Lottery_Number {
		get {
			return playerInfo.Lottery_Num;
		}
		set {
			playerInfo.Lottery_Num = value;
		}
	}

	/// <summary>
	/// 终极抽卡券
	/// </summary>
	public int SuperLottery_Number {
		get {
			return playerInfo.SuperLottery_Num;
		}
		set {
			playerInfo.SuperLottery_Num = value;
		}
	}
	/// <summary>
	/// 双倍经验卡，三天
	/// </summary>
	public int DoubleExpCard_Day3_Num {
		get {
			return playerInfo.doubleExpCard_Day3_num;
		}
		set {
			playerInfo.doubleExpCard_Day3_num = value;
		}
	}

	/// <summary>
	/// 双倍经验卡，七天
	/// </summary>
	public int DoubleExpCard_Day7_Num {
		get {
			return playerInfo.doubleExpCard_Day7_num;
		}
		set {
			playerInfo.doubleExpCard_Day7_num = value;
		}
	}

	/// <summary>
	/// 双倍经验卡，2小时
	/// </summary>
	public int DoubleExpCard_Times_Num {
		get {
			return playerInfo.doubleExpCard_Times_num;
		}
		set {
			playerInfo.doubleExpCard_Times_num = value;
		}
	}
	//普通抽卡券
	public int CommonRaffleTicketsNum {
		set {
			playerInfo.commonRaffleTicketsNum = value;
		}
		get {
			return playerInfo.commonRaffleTicketsNum;
		}
	}
	//最终抽卡券
	public int SupperRaffleTicketsNum {
		set {
			playerInfo.supperRaffleTicketsNum = value;
		}
		get {
			return playerInfo.supperRaffleTicketsNum;
		}
	}
	#endregion
	//get 玩家当前活跃度
	public int PlayerDailyLiveness {
		get {
			return playerInfo.playerDailyLiveness;
		}
		set {
			playerInfo.playerDailyLiveness = value;
		}
	}
	//选中英雄所处的等级
	public int PlayerSelectedRoleLevel {
		get {
			return playerInfo.selectedRoleLevel;
		}
		set {
			playerInfo.selectedRoleLevel = value;
		}
	}
	/// <summary>
	/// 上一次天梯等级
	/// </summary>
	public int LastLadderID {
		get {
			return playerInfo.lastLadder_ID;
		}
		set {
			playerInfo.lastLadder_ID = value;
		}
	}
	/// <summary>
	/// 上一次天梯星星
	/// </summary>
	public int LastLadder_StarNum {
		get {
			return playerInfo.lastLadder_starNUm;
		}
		set {
			playerInfo.lastLadder_starNUm = value;
		}
	}
	/// <summary>
	/// 天梯等级
	/// </summary>
	public int LadderID {
		get {
			return playerInfo.ladder_ID;
		}
		set {
			playerInfo.ladder_ID = value;
		}
	}
	/// <summary>
	/// 天梯星星
	/// </summary>
	public int LadderStarNum {
		get {
			return playerInfo.ladder_starNUm;
		}
		set {
			playerInfo.ladder_starNUm = value;
		}
	}
	/// <summary>
	/// 双倍经验卡剩余时长
	/// </summary>
	public int ExpCardRemainingTime_Day {
		get {
			return playerInfo.expCardRemainingTime_Day;
		}
		set {
			playerInfo.expCardRemainingTime_Day = value;
		}
	}

	/// <summary>
	/// 双倍经验卡剩余次数
	/// </summary>
	public int ExpCardRemainingTimes {
		get {
			return playerInfo.expCardRemainingTimes;
		}
		set {
			playerInfo.expCardRemainingTimes = value;
		}
	}
	/// <summary>
	/// 魔法尘数量
	/// </summary>
	public int PlayerOwnRuneDustyNum {
		get {
			return playerInfo.playerOwnRuneDustyNum;
		}
		set {
			playerInfo.playerOwnRuneDustyNum = value;
		}
	}
	//技能
	public void SelPlayerRoleSkills(int[] skills) {
		// Stores a new List built from the array, so later changes to the caller's array are not
		// seen here.
		playerInfo.playerRoleSkills = new List<int>(skills);
	}
	//技能
	public List<int> GelPlayerRoleSkills() {
		return playerInfo.playerRoleSkills;
	}

	//拥有的角色
	public int[] OwnRoleIDList {
		// The getter returns the stored array itself.
		get { return playerInfo.ownPeopleIdList; }
		set {
			// The setter keeps OwnRoleList in step by building a new List from the same ids before
			// storing the array. Assigning null makes the List constructor throw.
			OwnRoleList = new List<int>(value);
			playerInfo.ownPeopleIdList = value;
		}
	}

	//增加新英雄
	public void AddNewHaveRole(int RoleId) {
		// Copies the owned ids, appends RoleId only if it is not already there, and writes the
		// result back through OwnRoleIDList so that OwnRoleList is rebuilt too. Adding an id the
		// player already owns still reassigns an equal array.
		List<int> roleId = new List<int>(OwnRoleIDList);
		if (!roleId.Contains(RoleId))//去重
        {
			roleId.Add(RoleId);
		}
		OwnRoleIDList = roleId.ToArray();
	}

	//选中的角色Id
	public int SelectedPlayerID {
		get {
			return playerInfo.selectedPlayerID;
		}
		set {
			playerInfo.selectedPlayerID = value;
		}
	}

	//是否为内测账号
	public int IsInsideAccount {
		get {
			return playerInfo.isInsideAccount;
		}
		set {
			playerInfo.isInsideAccount = value;
		}
	}

	public int PlayerWinNumber_Single {
		get {
			return playerInfo.winNumber_Single;
		}
		set {
			playerInfo.winNumber_Single = value;
		}
	}

	public int PlayerPlayTimes_Single {
		get {
			return playerInfo.playTimes_Single;
		}
		set {
			playerInfo.playTimes_Single = value;
		}
	}

	public int PlayerIntergral_Single {
		get {
			return playerInfo.intergral_Single;
		}
		set {
			playerInfo.intergral_Single = value;
		}
	}

	/// <summary>
	/// The single-mode count held before the last assignment, saved by the setter below.
	/// CheckChapinWintimes compares it with the current count to detect a rise of exactly one.
	/// </summary>
	private int oldPlayerChapinNumber_Single;

	public int PlayerChapinNumber_Single {
		get {
			return playerInfo.chapin_Single;
		}
		set {
			// Saves the previous value before overwriting it, so assigning the same count twice
			// leaves the old and new values equal.
			oldPlayerChapinNumber_Single = playerInfo.chapin_Single;
			playerInfo.chapin_Single = value;
		}
	}

	/// <summary>
	/// The previous team win count, saved by the setter and used in the same way by
	/// CheckWinNumberForTeam.
	/// </summary>
	private int oldPlayerWinNumber_Team;

	public int PlayerWinNumber_Team {
		get {
			return playerInfo.winNumber_Team;
		}
		set {
			oldPlayerWinNumber_Team = playerInfo.winNumber_Team;
			playerInfo.winNumber_Team = value;
		}
	}

	public int PlayerPlayTimes_Team {
		get {
			return playerInfo.playTimes_Team;
		}
		set {
			playerInfo.playTimes_Team = value;
		}
	}

	public int PlayerIntergral_Team {
		get {
			return playerInfo.intergral_Team;
		}
		set {
			playerInfo.intergral_Team = value;
		}
	}

	//绑定邮箱
	public bool IsBingDingEmail {
		get {
			return playerInfo.isBingdingEmail;
		}
		set {
			playerInfo.isBingdingEmail = value;
		}
	}

	//绑定手机
	public bool IsBingDingPhone {
		get {
			return playerInfo.isBingdingPhone;
		}
		set {
			playerInfo.isBingdingPhone = value;
		}
	}

	//绑定第三方账号账号
	public bool IsBingDingAccount {
		get {
			return playerInfo.isBingdingAccount;
		}
		set {
			playerInfo.isBingdingAccount = value;
		}
	}

	//根据本地客户端
	public ClientType clientType {
		get {
			return playerInfo.clientType;
		}
		set {
			playerInfo.clientType = value;
		}
	}

	public int PlayerGuideID {
		get {
			return playerInfo.guideId;
		}
		set {
			playerInfo.guideId = value;
		}
	}

	//时间戳
	public string TimeStap {
		get {
			return playerInfo.timeStap;
		}
		set {
			// TimeStap is a server Unix time in seconds, stored as text. Setting it recomputes the
			// offset between local and server time, so the text must parse as a long.
			playerInfo.timeStap = value;
			SetTimeDifference();
		}
	}

	//好友数上限
	public int FriendNumberLimit {
		get {
			return playerInfo.friendsNumLimit;
		}
		set {
			playerInfo.friendsNumLimit = value;
		}
	}

	public string PlayerCountry {
		get {
			return playerInfo.country;
		}
		set {
			playerInfo.country = value;
		}
	}

	public string PlayerRegion {
		get {
			return playerInfo.region;
		}
		set {
			playerInfo.region = value;
		}
	}

	public int PlayerRankSingle {
		get {
			return playerInfo.rank_single;
		}
		set {
			playerInfo.rank_single = value;
		}
	}

	public int playerRankTeam {
		get {
			return playerInfo.rank_team;
		}
		set {
			playerInfo.rank_team = value;
		}
	}

	//被邀请者领取的奖励
	public int RewardCoinByInvited {
		get {
			return playerInfo.reWardCoinByInvite;
		}
		set {
			playerInfo.reWardCoinByInvite = value;
		}
	}

	//已经签到的一些日期
	public int[] AlreadySignDateSet {
		get {
			return playerInfo.allReadySignDate;
		}
		set {
			// Setting the sign dates also passes a new list of them to SetalreadySignInDays, which
			// may mark today as signed.
			playerInfo.allReadySignDate = value;
			SetalreadySignInDays(new List<int>(playerInfo.allReadySignDate));
		}
	}

	//邀请好友的链接
	public string InviteLin {
		get {
			return playerInfo.inviteLink;
		}
		set {
			playerInfo.inviteLink = value;
		}
	}

	public int InvitePeopleNumber {
		get {
			return playerInfo.invitePeoplenumber;
		}
		set {
			playerInfo.invitePeoplenumber = value;
		}
	}

	public bool IsFirstBuyCoin {
		get {
			return playerInfo.isFirstBuyCoin;
		}
		set {
			playerInfo.isFirstBuyCoin = value;
		}
	}

	public bool isContinue {
		get {
			return playerInfo.isContinueBuyCoin;
		}
		set {
			playerInfo.isContinueBuyCoin = value;
		}
	}

	public int PlayTimes_Hunt {
		get {
			return playerInfo.playTimes_hunt;
		}
		set {
			playerInfo.playTimes_hunt = value;
		}
	}
	public int WinNum_Hunt {
		get {
			return playerInfo.winNumber_Hunt;
		}
		set {
			playerInfo.winNumber_Hunt = value;
		}
	}
	public int KillNum_Hunt {
		get {
			return playerInfo.killNum_Hunt;
		}
		set {
			playerInfo.killNum_Hunt = value;
		}
	}
	public int Rank_Hunt {
		get {
			return playerInfo.rank_Hunt;
		}
		set {
			playerInfo.rank_Hunt = value;
		}
	}

	public int Rank_Ladder {
		get {
			return playerInfo.ladderRank;
		}
		set {
			playerInfo.ladderRank = value;
		}
	}

	public string HuntVideoUrl {
		get {
			return playerInfo.huntModelVideoUrl;
		}
		set {
			playerInfo.huntModelVideoUrl = value;
		}
	}

	public string TeamVideoUrl {
		get {
			return playerInfo.teamModelVideoUrl;
		}
		set {
			playerInfo.teamModelVideoUrl = value;
		}
	}

	//首冲600 钻石首冲
	public bool IsFirst_600 {
		get {
			return playerInfo.isFirst_600;
		}
		set {
			playerInfo.isFirst_600 = value;
		}
	}
	//3000
	public bool IsFirst_3000 {
		get {
			return playerInfo.isFirst_3000;
		}
		set {
			playerInfo.isFirst_3000 = value;
		}
	}
	//9800 钻石
	public bool IsFirst_9800 {
		get {
			return playerInfo.isFirst_9800;
		}
		set {
			playerInfo.isFirst_9800 = value;
		}
	}
	//19800 钻石
	public bool IsFirst_19800 {
		get {
			return playerInfo.isFirst_19800;
		}
		set {
			playerInfo.isFirst_19800 = value;
		}
	}
	//32800 钻石
	public bool IsFirst_32800 {
		get {
			return playerInfo.isFirst_32800;
		}
		set {
			playerInfo.isFirst_32800 = value;
		}
	}
	//64800 钻石
	public bool IsFirst_64800 {
		get {
			return playerInfo.isFirst_64800;
		}
		set {
			playerInfo.isFirst_64800 = value;
		}
	}

	public string IIqr {
		get {
			return playerInfo.iiqr;
		}
		set {
			playerInfo.iiqr = value;
		}
	}
	//设置绑定账号
	public void SetPlayerBindingAccount(bool enable) {
		// Stores the flag and, only when enabling, fires event_binding_account; disabling fires
		// nothing.
		IsBingDingAccount = enable;
		if (enable == true) {
			EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_binding_account");
		}
	}
	//设置绑定手机
	public void SetPlayerBindingPhone(bool enable) {
		// Follows the same pattern as SetPlayerBindingAccount, firing event_binding_phone only
		// when enabling.
		IsBingDingPhone = enable;
		if (enable == true) {
			//提示绑定手机送钻石
			EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_binding_phone");
		}
	}
	//拥有角色列表
	public List<int> OwnRoleList = new List<int>();
	//临时角色，新抽到的角色
	public bool getNewRole = false;
	//新抽到角色的ID
	public int getNewRoleId = 0;

	//当前游戏是否为第一次游戏，控制新手节点
	public bool isFirstInGame;

	/// <summary>
	/// AI-object flag read by getIsNeedAIObj and reset to false by ClearInGameData.
	/// </summary>
	private bool _isNeedAIObj;

	/// <summary>
	/// Object arrays for the match; ClearInGameData sets both back to null.
	/// </summary>
	public object[] loadGameObjects;

	public object[] loadAiGameobjects;


	//开启玩法相关等级
	public int teamUnLockLevel;

	public int frienUnLockLevel;

	public int singleUnLockLevel;
	//得到拥有角色列表
	public List<int> GetOwnRoleList() {
		// Returns the list kept by the OwnRoleIDList setter. That setter replaces the list rather
		// than updating it, so a held reference can become outdated.
		return OwnRoleList;
	}
	//增加金币
	public void ChangeCoinNumber(int addCoin) {
		// Adds through the property, so a negative addCoin subtracts; no lower bound is applied.
		PlayerCoinNumber += addCoin;
	}

	private bool updateVersion;

	/// <summary>
	/// Static, so replacing playerInfo does not affect it; ClearGameData and GetAnnountmentData set
	/// it back to false.
	/// </summary>
	public static bool isAnnouncementUpdate = false;//玩家是否第一次点击公告

	/// <summary>
	/// Maps a rune KnapsackProp to its stored count; any other prop returns 0.
	/// </summary>
	public int GetRuneNumByRuneType(KnapsackProp prop) {
		int tempNum = 0;
		switch (prop) {
		case KnapsackProp.Rune_A:
			tempNum = Rune_A_Number;
			break;
		case KnapsackProp.Rune_B:
			tempNum = Rune_B_Number;
			break;
		case KnapsackProp.Rune_C:
			tempNum = Rune_C_Number;
			break;
		case KnapsackProp.Rune_D:
			tempNum = Rune_D_Number;
			break;
		case KnapsackProp.Rune_R:
			tempNum = Rune_R_Number;
			break;
		case KnapsackProp.Rune_S:
			tempNum = Rune_S_Number;
			break;
		}

		return tempNum;
	}
	//点击按钮刷新，判断是否显示解锁角色新闻
	public void CheckChapinWintimes() {
		// Goes through RoleManager's role items looking at unowned roles priced by single-fight
		// count, and stops at the first one priced at or above the current count. An equal price
		// grants the role and marks it as new; a higher price only sets the reminder. A reminder
		// is set only when the count has just risen by one. Example: old 4, new 5, first unowned
		// price 8 sets RemindRoleId to that role.
		foreach (RoleItem item in RoleManager.GetInstance().GetAllRoleItemList()) {
			if (item.roleInfo.buyRoleCostType == ShopItemType.SingleFightNumber &&
				!Extensions.Contains(OwnRoleIDList, item.roleInfo.id)) {
				//胜平次数大于等于该数，角色未解锁则获得
				if (item.roleInfo.price == PlayerChapinNumber_Single) {
					getNewRole = true;
					getNewRoleId = item.roleInfo.id;
					AddNewHaveRole(item.roleInfo.id);
					if (oldPlayerChapinNumber_Single == PlayerChapinNumber_Single - 1) {
						RemindRoleId = item.roleInfo.id;
					}
					break;
				} else if (item.roleInfo.price > PlayerChapinNumber_Single) {
					if (oldPlayerChapinNumber_Single == PlayerChapinNumber_Single - 1) {
						RemindRoleId = item.roleInfo.id;
					}
					break;
				}
			}
		}
	}

	/// <summary>
	/// The same threshold walk as CheckChapinWintimes, but for roles priced by team-fight wins,
	/// using PlayerWinNumber_Team and oldPlayerWinNumber_Team.
	/// </summary>
	public void CheckWinNumberForTeam() {
		foreach (RoleItem item in RoleManager.GetInstance().GetAllRoleItemList()) {
			if (item.roleInfo.buyRoleCostType == ShopItemType.TeamFightNumber &&
				!Extensions.Contains(OwnRoleIDList, item.roleInfo.id)) {
				//组队胜利次数大于等于该数，角色未解锁则获得
				if (item.roleInfo.price == PlayerWinNumber_Team) {
					getNewRole = true;
					getNewRoleId = item.roleInfo.id;
					AddNewHaveRole(item.roleInfo.id);
					if (oldPlayerWinNumber_Team == PlayerWinNumber_Team - 1) {
						RemindRoleId = item.roleInfo.id;
					}
					break;
				} else if (item.roleInfo.price > PlayerWinNumber_Team) {
					if (oldPlayerWinNumber_Team == PlayerWinNumber_Team - 1) {
						RemindRoleId = item.roleInfo.id;
					}
					break;
				}
			}
		}
	}

	public void SetUpdateVersion(bool updateVer) {
		updateVersion = updateVer;
	}

	public bool GetUpdateVersion() {
		return updateVersion;
	}

	/// <summary>
	/// Opens the KF socket half a second later through GameUtility's delay helper rather than
	/// straight away.
	/// </summary>
	public void KfSecoketControl() {
		GameUtility.GetInstance().DelayTime(0.5f, () => {
			UnityEngine.Debug.Log("THIS  OPEN    " + PlayerID);

			KFSocketIOManager.getInstance().Open();
		});
	}

	public bool getIsNeedAIObj() {
		return _isNeedAIObj;
	}

	public void SetIsNeedAIObj(bool isNeedAI) {
		_isNeedAIObj = isNeedAI;
	}

	/// <summary>
	/// Resets the per-match flags and drops the loaded object arrays before the next match.
	/// </summary>
	public void ClearInGameData() {
		isFirstInGame = false;
		_isNeedAIObj = false;

		loadGameObjects = null;
		loadAiGameobjects = null;
	}

	public UIType GetUIJumpTo() {
		return uiJumpTo;
	}

	public bool PlayerIsUpLevel;

	public int LevelUpNum;

	/// <summary>
	/// Announcements parsed by GetAnnountmentData, in the order of the JSON array.
	/// </summary>
	public List<AnnouncementData> allAnnouncementData = new List<AnnouncementData>();
	//保存图片名和url
	private Dictionary<string, string> announcementImageList = new Dictionary<string, string>();
	//保存图片名和sprite
	public Dictionary<string, Sprite> announcementSpriteList = new Dictionary<string, Sprite>();

	/// <summary>
	/// Loads every static table from the database that LoadingOnce provides. Order matters:
	/// LoadMatchData creates the per-mode entries that LoadGameData and LoadPropData index,
	/// LoadRoleData must come before LoadSkill, and LoadShopBuyFromServerInfo must come before
	/// LoadAllShopInfo. Several loaders use Dictionary.Add without clearing first, so a second call
	/// needs ClearGameData before it.
	/// </summary>
	public void LoadDbData() {
		dbManager = LoadingOnce.instance.GetdbManager();
		//include:   MatchData, GameData, AI, Role Prop
		LoadMatchData();
		LoadGameData();
		LoadPropData();
		LoadRoleData();
		LoadRanData();
		LoadEnsign();
		LoadMap();
		//--- signIn signIn弹窗
		LoadSignInRewardData();
		//生存模式
		LoadSurvivalDesKillData();
		//load 技能
		LoadSkill();
		//select 升级
		Loadlevel();
		LoadShopBuyFromServerInfo();

		//打开抽奖界面，加载下数据，防止出错
		LoadLottery();
		LoadsuperLotteryCost();

		//加载原石商城物体列表
		LoadAllShopInfo();
		//加载猎魔难关模式
		LoadHuntLevel();
		LoadDailyTaskInfo();
		LoadDailyLivenessData();
		//加载天梯
		LoadLadderData();
		//加载新手引导
		LoadGuidanceData();
		//加载图鉴合分解数据
		LoadRuneAnalyzeAndSynthesisData();
	}

	//清理一次眨巴眼游戏的数据
	public void ClearGameData() {
		// Empties the static tables and resets player state so that LoadDbData can run again.
		// Tables whose loaders clear themselves are not touched here: hunt levels, runes, tasks,
		// liveness, ladder, guidance, store rows and survival kill texts.
		gameMatchData.Clear();
		propData.Clear();
		gameData.Clear();

		AllRoleInfoDic.Clear();
		RankInfoDic.Clear();
		ensignDict.Clear();

		boardDataList.Clear();

		mapsSingle.Clear();
		mapsTeam.Clear();

		mapsPolymorphSingle.Clear();
		mapsPolymorphTeam.Clear();

		mapIndexsSingle.Clear();
		mapIndexsTeam.Clear();

		AllSignInRewardDataList.Clear();
		normalSignInRewardList.Clear();
		allRewardDayNum.Clear();
		alreadySignInDays.Clear();

		safePointsSingle.Clear();
		safePointsTeam.Clear();
		safePointsHunt.Clear();
		safePointsGuidance.Clear();

		mapsSurvival.Clear();
		mapsHunt.Clear();

		mapsPolymorphSurvival.Clear();
		mapsPolymorphHunt.Clear();

		mapIndexsSurvival.Clear();
		mapIndexsHunt.Clear();

		safePointsSurvival.Clear();

		levelData.Clear();
		levelDataDic.Clear();
		LotteryDataDic.Clear();
		SuperLotteryCostDataDic.Clear();
		SkillDic.Clear();

		GetInstance().IsSignedToday = false;
		isAnnouncementUpdate = false;
		RemindRoleId = -1;//删除玩家今天点击角色头像的信息
		GetInstance().PlayerGuideID = 0;
		taskCompleted = false;
		// A new PlayerInfo resets every forwarding property at once, including PlayerID and the
		// owned-role array. OwnRoleList is a separate field and keeps its contents.
		playerInfo = new PlayerInfo();

		//重置所有角色的skill
		foreach (var item in RoleManager.GetInstance().AllRoleItem) {
			// Each role item gets three locked skill slots again, and its star display is hidden.
			item.Value.roleInfo.skillList = new List<SkillType>(3) { SkillType.Lock, SkillType.Lock, SkillType.Lock };
			item.Value.HideRoleStarState();
		}
	}

	/// <summary>
	/// Reads the Level table into levelData (level to exp) and levelDataDic. unlock_mode is matched
	/// case-insensitively against team, friend and single. When several rows mention the same word,
	/// the last row read sets that unlock level. A repeated level throws on Add.
	/// </summary>
	private void Loadlevel() {
		List<GameSQLData.Level> allLavelList = new List<GameSQLData.Level>();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM Level;");
		while (query.Step()) {
			GameSQLData.Level levelItemData = new GameSQLData.Level();
			levelItemData.level = query.GetInteger("level");
			levelItemData.exp = query.GetInteger("exp");
			levelItemData.coin = query.GetInteger("coin");
			levelItemData.diamond = query.GetInteger("diamond");
			//开启玩法 
			levelItemData.unLockTips = query.GetString("unlock_mode");
			//-------------------------------
			if (levelItemData.unLockTips.ToLower().Contains("team")) {
				teamUnLockLevel = levelItemData.level;
			}

			if (levelItemData.unLockTips.ToLower().Contains("friend")) {
				frienUnLockLevel = levelItemData.level;
			}

			if (levelItemData.unLockTips.ToLower().Contains("single")) {
				singleUnLockLevel = levelItemData.level;
			}
			//------------------------------
			allLavelList.Add(levelItemData);

			levelData.Add(levelItemData.level, levelItemData.exp);
			levelDataDic.Add(levelItemData.level, levelItemData);
		}
		query.Release();
	}

	/// <summary>
	/// Lottery rows keyed by id. Duplicates throw, and since the dictionary is not cleared here, a
	/// reload relies on ClearGameData.
	/// </summary>
	private void LoadLottery() {
		List<GameSQLData.Lottery> lotteryDatas = new List<GameSQLData.Lottery>();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM lottery;");
		while (query.Step()) {
			GameSQLData.Lottery lotteryData = new GameSQLData.Lottery();
			lotteryData.id = query.GetInteger("id");
			lotteryData.item = query.GetInteger("item");
			lotteryData.quality = query.GetString("quality");
			lotteryData.num = query.GetInteger("num");
			lotteryData.chance = query.GetInteger("chance");

			lotteryDatas.Add(lotteryData);
			LotteryDataDic.Add(lotteryData.id, lotteryData);
		}
		query.Release();
	}

	/// <summary>
	/// SuperLotteryCost rows keyed by times, so each draw count has exactly one cost entry.
	/// </summary>
	private void LoadsuperLotteryCost() {
		List<GameSQLData.SuperLotteryCost> SuperLotteryCostDatas = new List<GameSQLData.SuperLotteryCost>();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM SuperLotteryCost;");
		while (query.Step()) {
			GameSQLData.SuperLotteryCost superLotteryCostData = new GameSQLData.SuperLotteryCost();
			superLotteryCostData.times = query.GetInteger("times");
			superLotteryCostData.cost_type = query.GetInteger("cost_type");
			superLotteryCostData.cost = query.GetInteger("cost");

			SuperLotteryCostDatas.Add(superLotteryCostData);
			SuperLotteryCostDataDic.Add(superLotteryCostData.times, superLotteryCostData);
		}
		query.Release();
	}

	/// <summary>
	/// Reads the skills and writes each skill's id and name onto the three roles named in its
	/// unlock columns. Those role ids must already be in AllRoleInfoDic, or the indexer throws
	/// KeyNotFoundException. A role named by two skills ends up with the later one.
	/// </summary>
	private void LoadSkill() {
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM skill;");
		while (query.Step()) {
			GameSQLData.Skill tempSkillData = new GameSQLData.Skill();
			tempSkillData.id = query.GetInteger("id");
			tempSkillData.name = query.GetString("name");
			tempSkillData.description = query.GetString("description");
			tempSkillData.value1 = (float)query.GetDouble("value1");
			tempSkillData.value2 = (float)query.GetDouble("value2");
			tempSkillData.unlock_role1 = query.GetInteger("unlock_role1");
			tempSkillData.unlock_role2 = query.GetInteger("unlock_role2");
			tempSkillData.unlock_role3 = query.GetInteger("unlock_role3");
			tempSkillData.skillIcon = query.GetString("skill_icon");

			AllRoleInfoDic[tempSkillData.unlock_role1].unLockSkillID = tempSkillData.id;
			AllRoleInfoDic[tempSkillData.unlock_role2].unLockSkillID = tempSkillData.id;
			AllRoleInfoDic[tempSkillData.unlock_role3].unLockSkillID = tempSkillData.id;

			AllRoleInfoDic[tempSkillData.unlock_role1].unLockSkillName = tempSkillData.name;
			AllRoleInfoDic[tempSkillData.unlock_role2].unLockSkillName = tempSkillData.name;
			AllRoleInfoDic[tempSkillData.unlock_role3].unLockSkillName = tempSkillData.name;

			SkillDic.Add(tempSkillData.id, tempSkillData);
		}
		query.Release();
	}

	/// <summary>
	/// Clears the hunting levels and refills them keyed by level.
	/// </summary>
	private void LoadHuntLevel() {
		huntLevelDataLise.Clear();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM HuntingLevel;");
		while (query.Step()) {
			HuntLevelData tempHuntLevelData = new HuntLevelData();
			tempHuntLevelData.level = query.GetInteger("level");
			tempHuntLevelData.exp = (float)query.GetDouble("exp");
			tempHuntLevelData.visibility = (float)query.GetDouble("visibility");
			tempHuntLevelData.repowerIncrement = (float)query.GetDouble("repower_inc");
			tempHuntLevelData.bufftimeIncrement = (float)query.GetDouble("buff_time_inc");
			tempHuntLevelData.safeExp = (float)query.GetDouble("safe_exp");
			tempHuntLevelData.fogVisibility = (float)query.GetDouble("fog_of_war");
			huntLevelDataLise.Add(tempHuntLevelData.level, tempHuntLevelData);
		}
		query.Release();
	}

	private void LoadRuneAnalyzeAndSynthesisData() {
		runeAnalyzeAndSynthesisDataDic.Clear();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM Rune;");
		while (query.Step()) {
			RuneAnalyzeAndSynthesisData tempRuneAnalyzeAndSynthesisData = new RuneAnalyzeAndSynthesisData();
			tempRuneAnalyzeAndSynthesisData.id = query.GetInteger("id");
			tempRuneAnalyzeAndSynthesisData.name = query.GetString("name");
			tempRuneAnalyzeAndSynthesisData.disenchant = query.GetInteger("disenchant");
			tempRuneAnalyzeAndSynthesisData.enchant = query.GetInteger("enchant");
			runeAnalyzeAndSynthesisDataDic.Add(tempRuneAnalyzeAndSynthesisData.id, tempRuneAnalyzeAndSynthesisData);
		}
		query.Release();
	}

	//加载匹配数据
	private void LoadMatchData() {
		// Creates empty entries for all eight modes in gameMatchData, gameData and propData.
		// LoadGameData and LoadPropData index these entries, so they must run after this method.
		// Add throws if the entries already exist.
		gameMatchData.Add(GameMode.single, new GameMatchData());
		gameMatchData.Add(GameMode.team, new GameMatchData());
		gameMatchData.Add(GameMode.singleFriend, new GameMatchData());
		gameMatchData.Add(GameMode.teamFriend, new GameMatchData());
		gameMatchData.Add(GameMode.survival, new GameMatchData());
		gameMatchData.Add(GameMode.hunt, new GameMatchData());
		gameMatchData.Add(GameMode.huntFriend, new GameMatchData());
		gameMatchData.Add(GameMode.guidance, new GameMatchData());

		gameData.Add(GameMode.single, new GameData());
		gameData.Add(GameMode.singleFriend, new GameData());
		gameData.Add(GameMode.team, new GameData());
		gameData.Add(GameMode.teamFriend, new GameData());
		gameData.Add(GameMode.survival, new GameData());
		gameData.Add(GameMode.hunt, new GameData());
		gameData.Add(GameMode.huntFriend, new GameData());
		gameData.Add(GameMode.guidance, new GameData());

		propData.Add(GameMode.single, new Dictionary<int, PropData>());
		propData.Add(GameMode.singleFriend, new Dictionary<int, PropData>());
		propData.Add(GameMode.team, new Dictionary<int, PropData>());
		propData.Add(GameMode.teamFriend, new Dictionary<int, PropData>());
		propData.Add(GameMode.survival, new Dictionary<int, PropData>());
		propData.Add(GameMode.hunt, new Dictionary<int, PropData>());
		propData.Add(GameMode.huntFriend, new Dictionary<int, PropData>());
		propData.Add(GameMode.guidance, new Dictionary<int, PropData>());
		//单人模式----------------------
		List<GameSQLData.Matching_PersonalMode> matchPersonalModes = new List<GameSQLData.Matching_PersonalMode>();
		SQLiteQuery Matching_PersonalMode_query = new SQLiteQuery(dbManager, "SELECT * FROM Matching_PersonalMode;");
		while (Matching_PersonalMode_query.Step()) {
			GameSQLData.Matching_PersonalMode matchPersonalMode = new GameSQLData.Matching_PersonalMode();
			matchPersonalMode.id = Matching_PersonalMode_query.GetInteger("id");
			matchPersonalMode.value = (float)Matching_PersonalMode_query.GetDouble("value");
			matchPersonalMode.item = Matching_PersonalMode_query.GetString("item");

			matchPersonalModes.Add(matchPersonalMode);
		}
		Matching_PersonalMode_query.Release();

		// Matching values are applied by row position, not by id or item. Row 0 is PlayerNum, row
		// 1 the waiting time, row 2 the exit time, and rows 3 and 4 the show-time range.
		// Reordering the table's rows changes which setting each value goes to.
		for (int i = 0; i < matchPersonalModes.Count; i++) {
			switch (i) {
			case 0:
				GetInstance().gameMatchData[GameMode.single].PlayerNum = (int)matchPersonalModes[i].value;
				GetInstance().gameMatchData[GameMode.singleFriend].PlayerNum = (int)matchPersonalModes[i].value;
				break;
			case 1:
				GetInstance().gameMatchData[GameMode.single].WaitngTime = (int)matchPersonalModes[i].value;
				GetInstance().gameMatchData[GameMode.singleFriend].WaitngTime = (int)matchPersonalModes[i].value;
				break;
			case 2:
				GetInstance().gameMatchData[GameMode.single].ExitTime = (int)matchPersonalModes[i].value;
				GetInstance().gameMatchData[GameMode.singleFriend].ExitTime = (int)matchPersonalModes[i].value;
				break;
			// The show-time limits go to single only, unlike the first three rows, which also feed
			// singleFriend.
			case 3:
				GetInstance().gameMatchData[GameMode.single].ShowTimeMin = (int)matchPersonalModes[i].value;
				break;
			case 4:
				GetInstance().gameMatchData[GameMode.single].ShowTimeMax = (int)matchPersonalModes[i].value;
				break;
			}
		}
		//-------组队模式
		List<GameSQLData.Matching_TeamMode> matchTeamModes = new List<GameSQLData.Matching_TeamMode>();
		SQLiteQuery Matching_TeamMode_query = new SQLiteQuery(dbManager, "SELECT * FROM Matching_TeamMode;");
		while (Matching_TeamMode_query.Step()) {
			GameSQLData.Matching_TeamMode matchTeamMode = new GameSQLData.Matching_TeamMode();
			matchTeamMode.id = Matching_TeamMode_query.GetInteger("id");
			matchTeamMode.value = (float)Matching_TeamMode_query.GetDouble("value");
			matchTeamMode.item = Matching_TeamMode_query.GetString("item");

			matchTeamModes.Add(matchTeamMode);
		}
		Matching_TeamMode_query.Release();

		// Team rows set all five values for team and teamFriend alike.
		for (int i = 0; i < matchTeamModes.Count; i++) {
			switch (i) {
			case 0:
				GetInstance().gameMatchData[GameMode.team].PlayerNum = (int)matchTeamModes[i].value;
				GetInstance().gameMatchData[GameMode.teamFriend].PlayerNum = (int)matchTeamModes[i].value;
				break;
			case 1:
				GetInstance().gameMatchData[GameMode.team].WaitngTime = (int)matchTeamModes[i].value;
				GetInstance().gameMatchData[GameMode.teamFriend].WaitngTime = (int)matchTeamModes[i].value;
				break;
			case 2:
				GetInstance().gameMatchData[GameMode.team].ExitTime = (int)matchTeamModes[i].value;
				GetInstance().gameMatchData[GameMode.teamFriend].ExitTime = (int)matchTeamModes[i].value;
				break;
			case 3:
				GetInstance().gameMatchData[GameMode.team].ShowTimeMin = (int)matchTeamModes[i].value;
				GetInstance().gameMatchData[GameMode.teamFriend].ShowTimeMin = (int)matchTeamModes[i].value;
				break;
			case 4:
				GetInstance().gameMatchData[GameMode.team].ShowTimeMax = (int)matchTeamModes[i].value;
				GetInstance().gameMatchData[GameMode.teamFriend].ShowTimeMax = (int)matchTeamModes[i].value;
				break;
			}
		}
		//-----------
		//----------SurvivalMode
		List<GameSQLData.Matching_TeamMode> matchSurvivalModes = new List<GameSQLData.Matching_TeamMode>();
		// Survival reuses the Matching_TeamMode row type, and its rows 5 and 6 also set
		// AdditiveTime and GameTime.
		SQLiteQuery Matching_SurvivalMode_query = new SQLiteQuery(dbManager, "SELECT * FROM Matching_SurvivalMode;");
		while (Matching_SurvivalMode_query.Step()) {
			GameSQLData.Matching_TeamMode matchTeamMode = new GameSQLData.Matching_TeamMode();
			matchTeamMode.id = Matching_SurvivalMode_query.GetInteger("id");
			matchTeamMode.value = (float)Matching_SurvivalMode_query.GetDouble("value");
			matchTeamMode.item = Matching_SurvivalMode_query.GetString("item");

			matchSurvivalModes.Add(matchTeamMode);
		}
		Matching_SurvivalMode_query.Release();

		for (int i = 0; i < matchSurvivalModes.Count; i++) {
			switch (i) {
			case 0:
				GetInstance().gameMatchData[GameMode.survival].PlayerNum = (int)matchSurvivalModes[i].value;
				break;
			case 1:
				GetInstance().gameMatchData[GameMode.survival].WaitngTime = (int)matchSurvivalModes[i].value;
				break;
			case 2:
				GetInstance().gameMatchData[GameMode.survival].ExitTime = (int)matchSurvivalModes[i].value;
				break;
			case 3:
				GetInstance().gameMatchData[GameMode.survival].ShowTimeMin = (int)matchSurvivalModes[i].value;
				break;
			case 4:
				GetInstance().gameMatchData[GameMode.survival].ShowTimeMax = (int)matchSurvivalModes[i].value;
				break;
			case 5:
				GetInstance().gameMatchData[GameMode.survival].AdditiveTime = (int)matchSurvivalModes[i].value;
				break;
			case 6:
				GetInstance().gameMatchData[GameMode.survival].GameTime = (int)matchSurvivalModes[i].value;
				break;
			}
		}
		//----------狩猎模式匹配模式
		List<GameSQLData.Matching_TeamMode> matchHuntModes = new List<GameSQLData.Matching_TeamMode>();
		SQLiteQuery Matching_HuntMode_query = new SQLiteQuery(dbManager, "SELECT * FROM Matching_HuntingMode;");
		while (Matching_HuntMode_query.Step()) {
			GameSQLData.Matching_TeamMode matchTeamMode = new GameSQLData.Matching_TeamMode();
			matchTeamMode.id = Matching_HuntMode_query.GetInteger("id");
			matchTeamMode.value = (float)Matching_HuntMode_query.GetDouble("value");
			matchTeamMode.item = Matching_HuntMode_query.GetString("item");

			matchHuntModes.Add(matchTeamMode);
		}
		Matching_HuntMode_query.Release();

		// Hunt uses eight rows by position, shared by hunt and huntFriend, with row 7 setting
		// MinAINum. Any further rows are ignored.
		for (int i = 0; i < matchHuntModes.Count; i++) {
			switch (i) {
			case 0:
				GetInstance().gameMatchData[GameMode.hunt].PlayerNum = (int)matchHuntModes[i].value;
				GetInstance().gameMatchData[GameMode.huntFriend].PlayerNum = (int)matchHuntModes[i].value;
				break;
			case 1:
				GetInstance().gameMatchData[GameMode.hunt].WaitngTime = (int)matchHuntModes[i].value;
				GetInstance().gameMatchData[GameMode.huntFriend].WaitngTime = (int)matchHuntModes[i].value;
				break;
			case 2:
				GetInstance().gameMatchData[GameMode.hunt].ExitTime = (int)matchHuntModes[i].value;
				GetInstance().gameMatchData[GameMode.huntFriend].ExitTime = (int)matchHuntModes[i].value;
				break;
			case 3:
				GetInstance().gameMatchData[GameMode.hunt].ShowTimeMin = (int)matchHuntModes[i].value;
				GetInstance().gameMatchData[GameMode.huntFriend].ShowTimeMin = (int)matchHuntModes[i].value;
				break;
			case 4:
				GetInstance().gameMatchData[GameMode.hunt].ShowTimeMax = (int)matchHuntModes[i].value;
				GetInstance().gameMatchData[GameMode.huntFriend].ShowTimeMax = (int)matchHuntModes[i].value;
				break;
			case 5:
				GetInstance().gameMatchData[GameMode.hunt].AdditiveTime = (int)matchHuntModes[i].value;
				GetInstance().gameMatchData[GameMode.huntFriend].AdditiveTime = (int)matchHuntModes[i].value;
				break;
			case 6:
				GetInstance().gameMatchData[GameMode.hunt].GameTime = (int)matchHuntModes[i].value;
				GetInstance().gameMatchData[GameMode.huntFriend].GameTime = (int)matchHuntModes[i].value;
				break;
			case 7:
				GetInstance().gameMatchData[GameMode.hunt].MinAINum = (int)matchHuntModes[i].value;
				GetInstance().gameMatchData[GameMode.huntFriend].MinAINum = (int)matchHuntModes[i].value;
				break;
			}
		}
	}


	//加载游戏数据
	private void LoadGameData() {
		//单人模式
		List<GameSQLData.Game_PersonalMode> gamePersonalModes = new List<GameSQLData.Game_PersonalMode>();
		// Game tuning tables are also applied by row position. Values stay floats except where
		// they are cast.
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM Game_PersonalMode;");
		while (query.Step()) {
			GameSQLData.Game_PersonalMode gamePersonalMode = new GameSQLData.Game_PersonalMode();
			gamePersonalMode.remark = query.GetString("remark");
			gamePersonalMode.item = query.GetString("item");
			gamePersonalMode.id = query.GetInteger("id");
			gamePersonalMode.value = (float)query.GetDouble("value");
			gamePersonalModes.Add(gamePersonalMode);
		}

		query.Release();

		// Personal-mode rows feed single, singleFriend and guidance. Position 13 has no case and
		// is ignored.
		for (int i = 0; i < gamePersonalModes.Count; i++) {
			switch (i) {
			case 0:
				gameData[GameMode.single].MaxHp = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].MaxHp = gamePersonalModes[i].value;
				gameData[GameMode.guidance].MaxHp = gamePersonalModes[i].value;
				break;
			case 1:
				gameData[GameMode.single].MaxEnergy = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].MaxEnergy = gamePersonalModes[i].value;
				gameData[GameMode.guidance].MaxEnergy = gamePersonalModes[i].value;
				break;
			case 2:
				gameData[GameMode.single].NormalSpeed = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].NormalSpeed = gamePersonalModes[i].value;
				gameData[GameMode.guidance].NormalSpeed = gamePersonalModes[i].value;
				break;
			case 3:
				gameData[GameMode.single].InitialEnergy = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].InitialEnergy = gamePersonalModes[i].value;
				gameData[GameMode.guidance].InitialEnergy = gamePersonalModes[i].value;
				break;
			case 4:
				gameData[GameMode.single].FastSpeed = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].FastSpeed = gamePersonalModes[i].value;
				gameData[GameMode.guidance].FastSpeed = gamePersonalModes[i].value;
				break;
			case 5:
				gameData[GameMode.single].GhostHealthLostPerSec = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].GhostHealthLostPerSec = gamePersonalModes[i].value;
				gameData[GameMode.guidance].GhostHealthLostPerSec = gamePersonalModes[i].value;
				break;
			case 6:
				gameData[GameMode.single].TurnToGhostHealthLost = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].TurnToGhostHealthLost = gamePersonalModes[i].value;
				gameData[GameMode.guidance].TurnToGhostHealthLost = gamePersonalModes[i].value;
				break;
			case 7:
				gameData[GameMode.single].EnergyConsumptionPerSec = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].EnergyConsumptionPerSec = gamePersonalModes[i].value;
				gameData[GameMode.guidance].EnergyConsumptionPerSec = gamePersonalModes[i].value;
				break;
			case 8:
				gameData[GameMode.single].EnergyRegenerationPerBean = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].EnergyRegenerationPerBean = gamePersonalModes[i].value;
				gameData[GameMode.guidance].EnergyRegenerationPerBean = gamePersonalModes[i].value;
				break;
			case 9:
				gameData[GameMode.single].RenewalofTools = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].RenewalofTools = gamePersonalModes[i].value;
				gameData[GameMode.guidance].RenewalofTools = gamePersonalModes[i].value;
				break;
			case 10:
				gameData[GameMode.single].RenewaloBean = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].RenewaloBean = gamePersonalModes[i].value;
				gameData[GameMode.guidance].RenewaloBean = gamePersonalModes[i].value;
				break;
			case 11:
				gameData[GameMode.single].OpenBoxTime = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].OpenBoxTime = gamePersonalModes[i].value;
				gameData[GameMode.guidance].OpenBoxTime = gamePersonalModes[i].value;
				break;
			case 12:
				gameData[GameMode.single].DizzyTime = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].DizzyTime = gamePersonalModes[i].value;
				gameData[GameMode.guidance].DizzyTime = gamePersonalModes[i].value;
				break;
			case 14:
				// The AI speed-up is a random draw between 1 and the row value, divided by 42. It
				// is drawn once per load and separately for single and singleFriend, so the two
				// can differ until the next load. Guidance uses the row value divided by 42 with
				// no randomness; for example, a value of 84 gives 2.
				gameData[GameMode.single].AISpeedUpNum = UnityEngine.Random.Range(1f, gamePersonalModes[i].value) / 42f;
				gameData[GameMode.singleFriend].AISpeedUpNum = UnityEngine.Random.Range(1f, gamePersonalModes[i].value) / 42f;
				gameData[GameMode.guidance].AISpeedUpNum = gamePersonalModes[i].value / 42f;
				break;
			case 15:
				gameData[GameMode.single].MaxHPAll = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].MaxHPAll = gamePersonalModes[i].value;
				gameData[GameMode.guidance].MaxHPAll = gamePersonalModes[i].value;
				break;
			case 16:
				gameData[GameMode.single].MaxEnergyAll = gamePersonalModes[i].value;
				gameData[GameMode.singleFriend].MaxEnergyAll = gamePersonalModes[i].value;
				gameData[GameMode.guidance].MaxEnergyAll = gamePersonalModes[i].value;
				break;
			}
		}

		//组队模式
		List<GameSQLData.Game_TeamMode> gameTeamModes = new List<GameSQLData.Game_TeamMode>();
		SQLiteQuery Game_TeamMode_query = new SQLiteQuery(dbManager, "SELECT * FROM Game_TeamMode;");
		while (Game_TeamMode_query.Step()) {
			GameSQLData.Game_TeamMode gameTeamMode = new GameSQLData.Game_TeamMode();
			gameTeamMode.remark = Game_TeamMode_query.GetString("remark");
			gameTeamMode.item = Game_TeamMode_query.GetString("item");
			gameTeamMode.id = Game_TeamMode_query.GetInteger("id");
			gameTeamMode.value = (float)Game_TeamMode_query.GetDouble("value");
			gameTeamModes.Add(gameTeamMode);
		}

		Game_TeamMode_query.Release();

		// Team rows feed team and teamFriend. Position 25 has no case and is skipped.
		for (int i = 0; i < gameTeamModes.Count; i++) {
			switch (i) {
			case 0:
				gameData[GameMode.team].MaxHp = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].MaxHp = gameTeamModes[i].value;
				break;
			case 1:
				gameData[GameMode.team].MaxEnergy = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].MaxEnergy = gameTeamModes[i].value;
				break;
			case 2:
				gameData[GameMode.team].NormalSpeed = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].NormalSpeed = gameTeamModes[i].value;
				break;
			case 3:
				gameData[GameMode.team].InitialEnergy = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].InitialEnergy = gameTeamModes[i].value;
				break;
			case 4:
				gameData[GameMode.team].FastSpeed = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].FastSpeed = gameTeamModes[i].value;
				break;
			case 5:
				gameData[GameMode.team].GhostHealthLostPerSec = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].GhostHealthLostPerSec = gameTeamModes[i].value;
				break;
			case 6:
				gameData[GameMode.team].TurnToGhostHealthLost = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].TurnToGhostHealthLost = gameTeamModes[i].value;
				break;
			case 7:
				gameData[GameMode.team].EnergyConsumptionPerSec = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].EnergyConsumptionPerSec = gameTeamModes[i].value;
				break;
			case 8:
				gameData[GameMode.team].EnergyRegenerationPerBean = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].EnergyRegenerationPerBean = gameTeamModes[i].value;
				break;
			case 9:
				gameData[GameMode.team].RenewalofTools = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].RenewalofTools = gameTeamModes[i].value;
				break;
			case 10:
				gameData[GameMode.team].RenewaloBean = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].RenewaloBean = gameTeamModes[i].value;
				break;
			case 11:
				gameData[GameMode.team].OpenBoxTime = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].OpenBoxTime = gameTeamModes[i].value;
				break;
			case 12:
				gameData[GameMode.team].DizzyTime = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].DizzyTime = gameTeamModes[i].value;
				break;
			case 13:
				gameData[GameMode.team].SecondTransformTime = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].SecondTransformTime = gameTeamModes[i].value;
				break;
			case 14:
				gameData[GameMode.team].RenewalofLighting = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].RenewalofLighting = gameTeamModes[i].value;
				break;
			case 15:
				gameData[GameMode.team].TeamLightingNum = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].TeamLightingNum = gameTeamModes[i].value;
				break;
			case 16:
				gameData[GameMode.team].EnergyRecoverPerSec = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].EnergyRecoverPerSec = gameTeamModes[i].value;
				break;
			case 17:
				gameData[GameMode.team].OpenLightingTime = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].OpenLightingTime = gameTeamModes[i].value;
				break;
			case 18:
				gameData[GameMode.team].LightingDamage = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].LightingDamage = gameTeamModes[i].value;
				break;
			case 19:
				gameData[GameMode.team].LightingNumMax = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].LightingNumMax = gameTeamModes[i].value;
				break;
			case 20:
				gameData[GameMode.team].BornInvincibleTime = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].BornInvincibleTime = gameTeamModes[i].value;
				break;
			case 21:
				gameData[GameMode.team].RebornTime = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].RebornTime = gameTeamModes[i].value;
				break;
			case 22:
				gameData[GameMode.team].ReviveInvincibleTime = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].ReviveInvincibleTime = gameTeamModes[i].value;
				break;
			case 23:
				gameData[GameMode.team].Team1GhostNum = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].Team1GhostNum = gameTeamModes[i].value;
				break;
			case 24:
				gameData[GameMode.team].Team2GhostNum = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].Team2GhostNum = gameTeamModes[i].value;
				break;
			case 26:
				gameData[GameMode.team].GhostDizzyTime = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].GhostDizzyTime = gameTeamModes[i].value;
				break;
			case 27:
				gameData[GameMode.team].ReviveHPReduce = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].ReviveHPReduce = gameTeamModes[i].value;
				break;
			case 28:
				gameData[GameMode.team].ReviveHP = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].ReviveHP = gameTeamModes[i].value;
				break;
			case 29:
				// Grave speed is stored divided by 42, like the AI speed-up values.
				gameData[GameMode.team].GraveSpeed = gameTeamModes[i].value / 42f;
				gameData[GameMode.teamFriend].GraveSpeed = gameTeamModes[i].value / 42f;
				break;
			case 30:
				gameData[GameMode.team].AISpeedUpNum = UnityEngine.Random.Range(1f, gameTeamModes[i].value) / 42f;
				gameData[GameMode.teamFriend].AISpeedUpNum = UnityEngine.Random.Range(1f, gameTeamModes[i].value) / 42f;
				break;
			case 31:
				gameData[GameMode.team].MaxHPAll = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].MaxHPAll = gameTeamModes[i].value;
				break;
			case 32:
				gameData[GameMode.team].MaxEnergyAll = gameTeamModes[i].value;
				gameData[GameMode.teamFriend].MaxEnergyAll = gameTeamModes[i].value;
				break;
			}
		}

		//生存模式
		List<GameSQLData.Game_TeamMode> gameSurvivalModes = new List<GameSQLData.Game_TeamMode>();
		SQLiteQuery Game_SurvivalMode_query = new SQLiteQuery(dbManager, "SELECT * FROM Game_SurvivalMode;");
		while (Game_SurvivalMode_query.Step()) {
			GameSQLData.Game_TeamMode gameSurvivalMode = new GameSQLData.Game_TeamMode();
			gameSurvivalMode.remark = Game_SurvivalMode_query.GetString("remark");
			gameSurvivalMode.item = Game_SurvivalMode_query.GetString("item");
			gameSurvivalMode.id = Game_SurvivalMode_query.GetInteger("id");
			gameSurvivalMode.value = (float)Game_SurvivalMode_query.GetDouble("value");
			gameSurvivalModes.Add(gameSurvivalMode);
		}

		Game_SurvivalMode_query.Release();

		// Survival rows apply to the survival entry only. Positions 27 to 29, 31 and 33 to 35 are
		// skipped.
		for (int i = 0; i < gameSurvivalModes.Count; i++) {
			switch (i) {
			case 0:
				gameData[GameMode.survival].DayTime = gameSurvivalModes[i].value;
				break;
			case 1:
				gameData[GameMode.survival].NightTime = gameSurvivalModes[i].value;
				break;
			case 2:
				gameData[GameMode.survival].MaxHp = gameSurvivalModes[i].value;
				break;
			case 3:
				gameData[GameMode.survival].MaxEnergy = gameSurvivalModes[i].value;
				break;
			case 4:
				gameData[GameMode.survival].InitialHP = gameSurvivalModes[i].value;
				break;
			case 5:
				gameData[GameMode.survival].InitialEnergy = gameSurvivalModes[i].value;
				break;
			case 6:
				gameData[GameMode.survival].GhostNum = gameSurvivalModes[i].value;
				break;
			case 7:
				gameData[GameMode.survival].GhostHealthLostPerSec = gameSurvivalModes[i].value;
				break;
			case 8:
				gameData[GameMode.survival].HumanNormalSpeed = gameSurvivalModes[i].value;
				break;
			case 9:
				gameData[GameMode.survival].HumanFastSpeed = gameSurvivalModes[i].value;
				break;
			case 10:
				gameData[GameMode.survival].HumanEnergyConsumptionPerSec = gameSurvivalModes[i].value;
				break;
			case 11:
				gameData[GameMode.survival].HumanAttackedInvincibleTime = gameSurvivalModes[i].value;
				break;
			case 12:
				gameData[GameMode.survival].HumanAttackedFastSpeed = gameSurvivalModes[i].value;
				break;
			case 13:
				gameData[GameMode.survival].HumanAttackedFastSpeedTime = gameSurvivalModes[i].value;
				break;
			case 14:
				gameData[GameMode.survival].GhostNormalSpeed = gameSurvivalModes[i].value;
				break;
			case 15:
				gameData[GameMode.survival].GhostFastSpeed = gameSurvivalModes[i].value;
				break;
			case 16:
				gameData[GameMode.survival].GhostEnergyConsumptionPerSec = gameSurvivalModes[i].value;
				break;
			case 17:
				gameData[GameMode.survival].GhostCatchGetHP = gameSurvivalModes[i].value;
				break;
			case 18:
				gameData[GameMode.survival].GhostCatchLowSpeed = gameSurvivalModes[i].value;
				break;
			case 19:
				gameData[GameMode.survival].GhostCatchLowSpeedTime = gameSurvivalModes[i].value;
				break;
			case 20:
				gameData[GameMode.survival].GhostCatchDamage = gameSurvivalModes[i].value;
				break;
			case 21:
				gameData[GameMode.survival].BoxNumMax = gameSurvivalModes[i].value;
				break;

			case 22:
				gameData[GameMode.survival].RenewalofTools = gameSurvivalModes[i].value;
				break;
			case 23:
				gameData[GameMode.survival].OpenBoxTime = gameSurvivalModes[i].value;
				break;
			case 24:
				gameData[GameMode.survival].BeanNumMax = gameSurvivalModes[i].value;
				break;
			case 25:
				gameData[GameMode.survival].EnergyRegenerationPerBean = gameSurvivalModes[i].value;
				break;
			case 26:
				gameData[GameMode.survival].RenewaloBean = gameSurvivalModes[i].value;
				break;
			case 30:
				gameData[GameMode.survival].SpeedDownPerTenHP = gameSurvivalModes[i].value;
				break;
			case 32:
				gameData[GameMode.survival].GraveSpeed = gameSurvivalModes[i].value / 42f;
				break;
			case 36:
				gameData[GameMode.survival].AISpeedUpNum = UnityEngine.Random.Range(1f, gameSurvivalModes[i].value) / 42f;
				break;
			}
		}


		//狩猎模式
		List<GameSQLData.Game_PersonalMode> hungModes = new List<GameSQLData.Game_PersonalMode>();
		SQLiteQuery hunt_query = new SQLiteQuery(dbManager, "SELECT * FROM Game_HuntingMode;");
		while (hunt_query.Step()) {
			GameSQLData.Game_PersonalMode gamePersonalMode = new GameSQLData.Game_PersonalMode();
			gamePersonalMode.remark = hunt_query.GetString("remark");
			gamePersonalMode.item = hunt_query.GetString("item");
			gamePersonalMode.id = hunt_query.GetInteger("id");
			gamePersonalMode.value = (float)hunt_query.GetDouble("value");
			hungModes.Add(gamePersonalMode);
		}

		hunt_query.Release();

		// Hunting rows feed hunt and huntFriend. Position 13 is skipped.
		for (int i = 0; i < hungModes.Count; i++) {
			switch (i) {
			case 0:
				gameData[GameMode.hunt].MaxHp = hungModes[i].value;
				gameData[GameMode.huntFriend].MaxHp = hungModes[i].value;
				break;
			case 1:
				gameData[GameMode.hunt].MaxEnergy = hungModes[i].value;
				gameData[GameMode.huntFriend].MaxEnergy = hungModes[i].value;
				break;
			case 2:
				gameData[GameMode.hunt].NormalSpeed = hungModes[i].value;
				gameData[GameMode.huntFriend].NormalSpeed = hungModes[i].value;
				break;
			case 3:
				gameData[GameMode.hunt].InitialEnergy = hungModes[i].value;
				gameData[GameMode.huntFriend].InitialEnergy = hungModes[i].value;
				break;
			case 4:
				gameData[GameMode.hunt].FastSpeed = hungModes[i].value;
				gameData[GameMode.huntFriend].FastSpeed = hungModes[i].value;
				break;
			case 5:
				gameData[GameMode.hunt].GhostHealthLostPerSec = hungModes[i].value;
				gameData[GameMode.huntFriend].GhostHealthLostPerSec = hungModes[i].value;
				break;
			case 6:
				gameData[GameMode.hunt].TurnToGhostHealthLost = hungModes[i].value;
				gameData[GameMode.huntFriend].TurnToGhostHealthLost = hungModes[i].value;
				break;
			case 7:
				gameData[GameMode.hunt].EnergyConsumptionPerSec = hungModes[i].value;
				gameData[GameMode.huntFriend].EnergyConsumptionPerSec = hungModes[i].value;
				break;
			case 8:
				gameData[GameMode.hunt].EnergyRegenerationPerBean = hungModes[i].value;
				gameData[GameMode.huntFriend].EnergyRegenerationPerBean = hungModes[i].value;
				break;
			case 9:
				gameData[GameMode.hunt].RenewalofTools = hungModes[i].value;
				gameData[GameMode.huntFriend].RenewalofTools = hungModes[i].value;
				break;
			case 10:
				gameData[GameMode.hunt].RenewaloBean = hungModes[i].value;
				gameData[GameMode.huntFriend].RenewaloBean = hungModes[i].value;
				break;
			case 11:
				gameData[GameMode.hunt].OpenBoxTime = hungModes[i].value;
				gameData[GameMode.huntFriend].OpenBoxTime = hungModes[i].value;
				break;
			case 12:
				gameData[GameMode.hunt].DizzyTime = hungModes[i].value;
				gameData[GameMode.huntFriend].DizzyTime = hungModes[i].value;
				break;
			case 14:
				gameData[GameMode.hunt].AISpeedUpNum = UnityEngine.Random.Range(1f, hungModes[i].value) /
					42f;
				gameData[GameMode.huntFriend].AISpeedUpNum = UnityEngine.Random.Range(1f, hungModes[i].value) /
					42f;
				break;
			case 15:
				gameData[GameMode.hunt].MaxHPAll = hungModes[i].value;
				gameData[GameMode.huntFriend].MaxHPAll = hungModes[i].value;
				break;
			case 16:
				gameData[GameMode.hunt].MaxEnergyAll = hungModes[i].value;
				gameData[GameMode.huntFriend].MaxEnergyAll = hungModes[i].value;
				break;
			case 17:
				gameData[GameMode.hunt].basicRepowerPerSecond = hungModes[i].value;
				gameData[GameMode.huntFriend].basicRepowerPerSecond = hungModes[i].value;
				break;
			case 18:
				gameData[GameMode.hunt].RebornTime = hungModes[i].value;
				gameData[GameMode.huntFriend].RebornTime = hungModes[i].value;
				break;
			case 19:
				gameData[GameMode.hunt].BasicGhostTime = hungModes[i].value;
				gameData[GameMode.huntFriend].BasicGhostTime = hungModes[i].value;
				break;
			case 20:
				gameData[GameMode.hunt].DemonMarkNum = hungModes[i].value;
				gameData[GameMode.huntFriend].DemonMarkNum = hungModes[i].value;
				break;
			case 21:
				gameData[GameMode.hunt].DemonMarkRebornTime = hungModes[i].value;
				gameData[GameMode.huntFriend].DemonMarkRebornTime = hungModes[i].value;
				break;
			case 22:
				gameData[GameMode.hunt].GetDemonMarkTime = hungModes[i].value;
				gameData[GameMode.huntFriend].GetDemonMarkTime = hungModes[i].value;
				break;
			case 23:
				gameData[GameMode.hunt].RenewalofExpPotion = hungModes[i].value;
				gameData[GameMode.huntFriend].RenewalofExpPotion = hungModes[i].value;
				break;
			case 24:
				gameData[GameMode.hunt].ExpPotionMaxNum = hungModes[i].value;
				gameData[GameMode.huntFriend].ExpPotionMaxNum = hungModes[i].value;
				break;
			case 25:
				gameData[GameMode.hunt].GetExpPotionTime = hungModes[i].value;
				gameData[GameMode.huntFriend].GetExpPotionTime = hungModes[i].value;
				break;
			case 26:
				gameData[GameMode.hunt].GhostDamage = hungModes[i].value;
				gameData[GameMode.huntFriend].GhostDamage = hungModes[i].value;
				break;
			case 27:
				gameData[GameMode.hunt].BoxNumMax = hungModes[i].value;
				gameData[GameMode.huntFriend].BoxNumMax = hungModes[i].value;
				break;
			case 28:
				gameData[GameMode.hunt].ReviveInvincibleTime = hungModes[i].value;
				gameData[GameMode.huntFriend].ReviveInvincibleTime = hungModes[i].value;
				break;
			case 29:
				gameData[GameMode.hunt].AddExpPerTurn = hungModes[i].value;
				gameData[GameMode.huntFriend].AddExpPerTurn = hungModes[i].value;
				break;
			case 30:
				gameData[GameMode.hunt].AngelMarkNum = hungModes[i].value;
				gameData[GameMode.huntFriend].AngelMarkNum = hungModes[i].value;
				break;
			case 31:
				gameData[GameMode.hunt].BanFullExpRebornTime = hungModes[i].value;
				gameData[GameMode.huntFriend].BanFullExpRebornTime = hungModes[i].value;
				break;
			case 32:
				gameData[GameMode.hunt].AngelSpeedUpNum = hungModes[i].value;
				gameData[GameMode.huntFriend].AngelSpeedUpNum = hungModes[i].value;
				break;
			case 33:
				// FullSightLevel is cast to int, so the float value is truncated: 3.9 becomes 3.
				gameData[GameMode.hunt].FullSightLevel = (int)hungModes[i].value;
				gameData[GameMode.huntFriend].FullSightLevel = (int)hungModes[i].value;
				break;
			case 34:
				gameData[GameMode.hunt].InitialInvincibleTime = hungModes[i].value;
				gameData[GameMode.huntFriend].InitialInvincibleTime = hungModes[i].value;
				break;
			}
		}
	}


	//加载道具数据
	private void LoadPropData() {
		// Props are keyed by a PropType made from their 1-based row position, not from any column,
		// so the third row becomes PropType 3. The same PropData object is shared by every mode it
		// is added to.
		List<GameSQLData.Props_PersonalMode> datas = new List<GameSQLData.Props_PersonalMode>();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM Props_PersonalMode;");
		while (query.Step()) {
			GameSQLData.Props_PersonalMode data = new GameSQLData.Props_PersonalMode();
			data.name = query.GetString("name");
			data.item = query.GetString("item");
			data.type = query.GetInteger("type");
			data.target = query.GetInteger("target");
			data.value1 = (float)query.GetDouble("value1");
			data.value2 = (float)query.GetDouble("value2");
			data.Probability = (float)query.GetDouble("Probability");
			data.bufftype = query.GetInteger("bufftype");
			datas.Add(data);
		}
		query.Release();

		int index = 0;
		foreach (GameSQLData.Props_PersonalMode data in datas) {
			PropData d = new PropData();
			d.itemName = data.item;
			d.name = data.name;
			d.type = data.type;
			d.target = data.target;
			d.value1 = data.value1;
			d.value2 = data.value2;
			d.Probability = data.Probability;
			d.bufftype = (int)data.bufftype;
			d.prop = (PropType)(index + 1);

			propData[GameMode.single].Add((int)d.prop, d);
			propData[GameMode.singleFriend].Add((int)d.prop, d);
			index++;
		}

		//组队模式

		List<GameSQLData.Props_TeamMode> datas_team = new List<GameSQLData.Props_TeamMode>();
		SQLiteQuery query_1 = new SQLiteQuery(dbManager, "SELECT * FROM Props_TeamMode;");
		while (query_1.Step()) {
			GameSQLData.Props_TeamMode data = new GameSQLData.Props_TeamMode();
			data.name = query_1.GetString("name");
			data.item = query_1.GetString("item");
			data.type = query_1.GetInteger("type");
			data.target = query_1.GetInteger("target");
			data.value1 = (float)query_1.GetDouble("value1");
			data.value2 = (float)query_1.GetDouble("value2");
			data.Probability = (float)query_1.GetDouble("Probability");
			data.BuffType = query_1.GetInteger("BuffType");

			datas_team.Add(data);
		}
		query_1.Release();

		int index_team = 0;
		foreach (GameSQLData.Props_TeamMode d in datas_team) {
			PropData data = new PropData();
			data.itemName = d.item;
			data.name = d.name;
			data.type = d.type;
			data.target = d.target;
			data.value1 = d.value1;
			data.value2 = d.value2;
			data.Probability = d.Probability;
			data.bufftype = (int)d.BuffType;
			data.prop = (PropType)(index_team + 1);

			// Team props also serve teamFriend and guidance.
			propData[GameMode.team].Add((int)data.prop, data);
			propData[GameMode.teamFriend].Add((int)data.prop, data);
			propData[GameMode.guidance].Add((int)data.prop, data);

			index_team++;
		}

		//生存模式

		List<GameSQLData.Props_TeamMode> datas_survival = new List<GameSQLData.Props_TeamMode>();
		// Survival props are read with the team row type and go to survival only.
		SQLiteQuery query_2 = new SQLiteQuery(dbManager, "SELECT * FROM Props_SurvivalMode;");
		while (query_2.Step()) {
			GameSQLData.Props_TeamMode data = new GameSQLData.Props_TeamMode();
			data.name = query_2.GetString("name");
			data.item = query_2.GetString("item");
			data.type = query_2.GetInteger("type");
			data.target = query_2.GetInteger("target");
			data.value1 = (float)query_2.GetDouble("value1");
			data.value2 = (float)query_2.GetDouble("value2");
			data.Probability = (float)query_2.GetDouble("Probability");
			data.BuffType = query_2.GetInteger("BuffType");

			datas_survival.Add(data);
		}
		query_2.Release();

		int index_survival = 0;
		foreach (GameSQLData.Props_TeamMode d in datas_survival) {
			PropData data = new PropData();
			data.itemName = d.item;
			data.name = d.name;
			data.type = d.type;
			data.target = d.target;
			data.value1 = d.value1;
			data.value2 = d.value2;
			data.Probability = d.Probability;
			data.bufftype = (int)d.BuffType;
			data.prop = (PropType)(index_survival + 1);

			propData[GameMode.survival].Add((int)data.prop, data);

			index_survival++;
		}
		//狩猎模式
		List<GameSQLData.Props_PersonalMode> datasHuntPersonalModes = new List<GameSQLData.Props_PersonalMode>();
		// Hunting props use the personal row type and feed hunt and huntFriend.
		SQLiteQuery huntQuery = new SQLiteQuery(dbManager, "SELECT * FROM Props_HuntingMode;");
		while (huntQuery.Step()) {
			GameSQLData.Props_PersonalMode data = new GameSQLData.Props_PersonalMode();
			data.name = huntQuery.GetString("name");
			data.item = huntQuery.GetString("item");
			data.type = huntQuery.GetInteger("type");
			data.target = huntQuery.GetInteger("target");
			data.value1 = (float)huntQuery.GetDouble("value1");
			data.value2 = (float)huntQuery.GetDouble("value2");
			data.Probability = (float)huntQuery.GetDouble("Probability");
			data.bufftype = huntQuery.GetInteger("bufftype");
			datasHuntPersonalModes.Add(data);
		}
		huntQuery.Release();

		int huntIndex = 0;
		foreach (GameSQLData.Props_PersonalMode data in datasHuntPersonalModes) {
			PropData d = new PropData();
			d.itemName = data.item;
			d.name = data.name;
			d.type = data.type;
			d.target = data.target;
			d.value1 = data.value1;
			d.value2 = data.value2;
			d.Probability = data.Probability;
			d.bufftype = (int)data.bufftype;
			d.prop = (PropType)(huntIndex + 1);

			propData[GameMode.hunt].Add((int)d.prop, d);
			propData[GameMode.huntFriend].Add((int)d.prop, d);

			huntIndex++;
		}
	}

	public Dictionary<string, string> getEnsignDict() {
		return ensignDict;
	}

	/// <summary>
	/// Replaces the dictionary reference, so the caller's dictionary becomes the one that
	/// LoadEnsign and ClearGameData work on.
	/// </summary>
	public void setEnsignDict(Dictionary<string, string> dict) {
		ensignDict = dict;
	}

	/// <summary>
	/// Maps flag names to items; a repeated name throws on Add.
	/// </summary>
	private void LoadEnsign() {
		List<GameSQLData.Flag> datas = new List<GameSQLData.Flag> ();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM Flag;");
		while(query.Step()) {
			GameSQLData.Flag data = new GameSQLData.Flag ();
			data.name = query.GetString("name");
			data.item = query.GetString("item");
			datas.Add (data);
		}
		query.Release();

		foreach (GameSQLData.Flag data in datas) {
			ensignDict.Add (data.name, data.item);
		}
	}
	//------------------
	//key :item,  value : item的value值
	private Dictionary<int, ShopItemInfo> allShopItemInfo_Coin = new Dictionary<int, ShopItemInfo>();
	private Dictionary<int, ShopItemInfo> allShopItemInfo_Diamond = new Dictionary<int, ShopItemInfo>();
	private Dictionary<int, ShopItemInfo> allShopItemInfo_Prop = new Dictionary<int, ShopItemInfo>();
	private Dictionary<int, ShopItemInfo> allShopItemInfo_Box = new Dictionary<int, ShopItemInfo>();
	/// <summary>
	/// Maps a store get_item code to the first store id seen for it, whether or not that row is for
	/// sale. LoadAllShopInfo fills it.
	/// </summary>
	private Dictionary<int, int> ItemToId = new Dictionary<int, int>();
	/// <summary>
	/// The for-sale resurrection card entry whose reward number is 1, set by LoadAllShopInfo. It
	/// starts as an empty ShopItemInfo.
	/// </summary>
	public ShopItemInfo resurrectionCardInfo = new ShopItemInfo();

	public Dictionary<int, ShopItemInfo> GetAllShopItemInfo_Coin() {
		return allShopItemInfo_Coin;
	}

	public Dictionary<int, ShopItemInfo> GetAllShopItemInfo_Diamond() {
		return allShopItemInfo_Diamond;
	}

	public Dictionary<int, ShopItemInfo> GetAllShopItemInfo_Prop() {
		return allShopItemInfo_Prop;
	}

	public Dictionary<int, int> GetPropGetItemToId() {
		return ItemToId;
	}

	public Dictionary<int, ShopItemInfo> GetAllShopItemInfo_Box() {
		return allShopItemInfo_Box;
	}

	/// <summary>
	/// Merges the box and prop entries into a new dictionary. Both are keyed by store id, and a key
	/// present in both would make Add throw.
	/// </summary>
	public Dictionary<int, ShopItemInfo> GetAllshopInfo() {
		Dictionary<int, ShopItemInfo> dicAll = new Dictionary<int, ShopItemInfo>();
		foreach (KeyValuePair<int, ShopItemInfo> item in allShopItemInfo_Box) {
			dicAll.Add(item.Key, item.Value);
		}
		foreach (KeyValuePair<int, ShopItemInfo> item in allShopItemInfo_Prop) {
			dicAll.Add(item.Key, item.Value);
		}
		return dicAll;
	}

	/// <summary>
	/// Builds the shop lists from ShopBuyFromServerInfoDic, so LoadShopBuyFromServerInfo must have
	/// run first. Coin offers come from store rows, and the diamond offers are five entries fixed
	/// in code. The prop and box lists take only rows of their store_type that are for sale.
	/// </summary>
	public void LoadAllShopInfo() {
		//金币
		allShopItemInfo_Coin.Clear();
		foreach (KeyValuePair<int, ShopBuyFromServerInfo> item in ShopBuyFromServerInfoDic) {
			// Coin offers are the rows whose get_item is the coin code, whatever their store_type.
			// They always cost diamonds, with the price truncated to int.
			if (item.Value.get_item == (int)ShopDataGetItemType.Coin) {
				ShopItemInfo shopItemInfo = new ShopItemInfo();
				shopItemInfo.ID = item.Key;
				shopItemInfo.rewardNumber = item.Value.get_num;
				shopItemInfo.costNumber = (int)item.Value.price;
				shopItemInfo.costType = ShopItemType.Diamond;
				shopItemInfo.rewardType = ShopItemType.Coin;
				shopItemInfo.name = item.Value.name;
				shopItemInfo.des = item.Value.description;
				shopItemInfo.item = item.Value.item;
				shopItemInfo.index = item.Value.index;
				allShopItemInfo_Coin.Add(shopItemInfo.ID, shopItemInfo);
			}
		}

		//钻石
		allShopItemInfo_Diamond.Clear();
		// The diamond offers are fixed in code with IDs 1 to 5 and an RMB cost; GetShopIdByPrice
		// searches them by costNumber.
		ShopItemInfo shopItemInfo1 = new ShopItemInfo();
		shopItemInfo1.ID = 1;
		shopItemInfo1.rewardNumber = 60;
		shopItemInfo1.extRewardNumber = 6;
		shopItemInfo1.costNumber = 6;
		shopItemInfo1.costType = ShopItemType.RMB;
		shopItemInfo1.rewardType = ShopItemType.Diamond;
		shopItemInfo1.name = "60钻石";
		shopItemInfo1.des = "限时特价，购买60钻石，<color=yellow>立即额外赠送 <size=40> 60 </size>钻石</color>";
		shopItemInfo1.index = 1;
		allShopItemInfo_Diamond.Add(shopItemInfo1.ID, shopItemInfo1);
		//
		ShopItemInfo shopItemInfo2 = new ShopItemInfo();
		shopItemInfo2.ID = 2;
		shopItemInfo2.rewardNumber = 300;
		shopItemInfo2.extRewardNumber = 33;
		shopItemInfo2.costNumber = 30;
		shopItemInfo2.costType = ShopItemType.RMB;
		shopItemInfo2.rewardType = ShopItemType.Diamond;
		shopItemInfo2.name = "300钻石";
		shopItemInfo2.des = "限时特价，购买300钻石，<color=yellow>立即额外赠送 <size=40> 300 </size>钻石</color>";
		shopItemInfo2.index = 2;
		allShopItemInfo_Diamond.Add(shopItemInfo2.ID, shopItemInfo2);
		//
		ShopItemInfo shopItemInfo3 = new ShopItemInfo();
		shopItemInfo3.ID = 3;
		shopItemInfo3.rewardNumber = 680;
		shopItemInfo3.extRewardNumber = 78;
		shopItemInfo3.costNumber = 68;
		shopItemInfo3.costType = ShopItemType.RMB;
		shopItemInfo3.rewardType = ShopItemType.Diamond;
		shopItemInfo3.name = "680钻石";
		shopItemInfo3.des = "限时特价，购买680钻石，<color=yellow>立即额外赠送 <size=40> 680 </size>钻石</color>";
		shopItemInfo3.index = 3;
		allShopItemInfo_Diamond.Add(shopItemInfo3.ID, shopItemInfo3);
		//
		ShopItemInfo shopItemInfo4 = new ShopItemInfo();
		shopItemInfo4.ID = 4;
		shopItemInfo4.rewardNumber = 1280;
		shopItemInfo4.extRewardNumber = 158;
		shopItemInfo4.costNumber = 128;
		shopItemInfo4.costType = ShopItemType.RMB;
		shopItemInfo4.rewardType = ShopItemType.Diamond;
		shopItemInfo4.name = "1280钻石";
		shopItemInfo4.des = "限时特价，购买1280钻石，<color=yellow>立即额外赠送 <size=40> 1280 </size>钻石</color>";
		shopItemInfo4.index = 4;
		allShopItemInfo_Diamond.Add(shopItemInfo4.ID, shopItemInfo4);
		//
		ShopItemInfo shopItemInfo5 = new ShopItemInfo();
		shopItemInfo5.ID = 5;
		shopItemInfo5.rewardNumber = 3280;
		shopItemInfo5.extRewardNumber = 588;
		shopItemInfo5.costNumber = 328;
		shopItemInfo5.costType = ShopItemType.RMB;
		shopItemInfo5.rewardType = ShopItemType.Diamond;
		shopItemInfo5.name = "3280钻石";
		shopItemInfo5.des = "限时特价，购买3280钻石，<color=yellow>立即额外赠送 <size=40> 3280 </size>钻石</color>";
		shopItemInfo5.index = 5;
		allShopItemInfo_Diamond.Add(shopItemInfo5.ID, shopItemInfo5);

		//
		allShopItemInfo_Prop.Clear();
		// ItemToId is cleared here, before the prop pass, and is not cleared again before the box
		// pass, so both passes share it.
		ItemToId.Clear();
		foreach (KeyValuePair<int, ShopBuyFromServerInfo> item in ShopBuyFromServerInfoDic) {
			// Prop rows that are for sale become shop entries. The cost type follows the currency
			// code, and a currency that is neither coin nor diamond leaves costType at its
			// default.
			if ("prop".Equals(item.Value.store_type) && item.Value.for_sale == (int)DesForSale.ForSale) {
				ShopItemInfo shopItemInfo = new ShopItemInfo();
				shopItemInfo.ID = item.Key;
				shopItemInfo.rewardNumber = item.Value.get_num;
				shopItemInfo.costNumber = (int)item.Value.price;
				shopItemInfo.name = item.Value.name;
				shopItemInfo.des = item.Value.description;
				shopItemInfo.item = item.Value.item;
				shopItemInfo.iconString = item.Value.iconString;
				shopItemInfo.for_sale = item.Value.for_sale;
				shopItemInfo.index = item.Value.index;
				shopItemInfo.store_type = item.Value.store_type;
				if (item.Value.currency == (int)ShopItemCurrency.Coin) //coin
				{
					shopItemInfo.costType = ShopItemType.Coin;
				} else if (item.Value.currency == (int)ShopItemCurrency.Diamond) //diamand
				{
					shopItemInfo.costType = ShopItemType.Diamond;
				}
				shopItemInfo.rewardType = ShopItemType.Prop;
				if (item.Value.get_item == (int)ShopItemGetItem.ChangeNameCard) {
					shopItemInfo.propType = KnapsackProp.ChangeName;
				} else if (item.Value.get_item == (int)ShopItemGetItem.SmallHorn) {
					shopItemInfo.propType = KnapsackProp.SmallHorn;
				} else if (item.Value.get_item == (int)ShopItemGetItem.ResurrectionCard) {
					shopItemInfo.propType = KnapsackProp.ResurrectionCard;
					// If several for-sale resurrection rows each give one card, the last one
					// enumerated is kept.
					if (shopItemInfo.rewardNumber == 1) {
						resurrectionCardInfo = shopItemInfo;
					}
				} else if (item.Value.get_item == (int)ShopItemGetItem.DoubleExpCard_Day3) {
					shopItemInfo.propType = KnapsackProp.DoubleExp_Day3;
				} else if (item.Value.get_item == (int)ShopItemGetItem.DoubleExpCard_Day7) {
					shopItemInfo.propType = KnapsackProp.DoubleExp_Day7;
				} else if (item.Value.get_item == (int)ShopItemGetItem.DoubleExpCard_Times) {
					shopItemInfo.propType = KnapsackProp.DoubleExp_Times;
				}
				allShopItemInfo_Prop.Add(shopItemInfo.ID, shopItemInfo);
				// ItemToId keeps the first id for each get_item across both for-sale and hidden
				// rows. The prop pass runs before the box pass.
				if (!ItemToId.ContainsKey(item.Value.get_item)) {
					ItemToId.Add(item.Value.get_item, shopItemInfo.ID);
				}
			} else if ("prop".Equals(item.Value.store_type) && item.Value.for_sale != (int)DesForSale.ForSale) {
				if (!ItemToId.ContainsKey(item.Value.get_item)) {
					ItemToId.Add(item.Value.get_item, item.Key);
				}
			}
		}

		//宝箱
		allShopItemInfo_Box.Clear();
		// Box rows follow the same rules as props, with get_item mapped to the four box kinds.
		foreach (KeyValuePair<int, ShopBuyFromServerInfo> item in ShopBuyFromServerInfoDic) {
			if ("box".Equals(item.Value.store_type) && item.Value.for_sale == (int)DesForSale.ForSale) {
				ShopItemInfo shopItemInfo = new ShopItemInfo();
				shopItemInfo.ID = item.Key;
				shopItemInfo.rewardNumber = item.Value.get_num;
				shopItemInfo.costNumber = (int)item.Value.price;
				shopItemInfo.name = item.Value.name;
				shopItemInfo.des = item.Value.description;
				shopItemInfo.item = item.Value.item;
				shopItemInfo.iconString = item.Value.iconString;
				if (item.Value.currency == (int)ShopItemCurrency.Coin) //coin
				{
					shopItemInfo.costType = ShopItemType.Coin;
				} else if (item.Value.currency == (int)ShopItemCurrency.Diamond) //diamand
				{
					shopItemInfo.costType = ShopItemType.Diamond;
				}
				shopItemInfo.rewardType = ShopItemType.Box;

				if (item.Value.get_item == (int)ShopItemGetItem.Bronze_Box) {
					shopItemInfo.propType = KnapsackProp.Bronze_Box;
				} else if (item.Value.get_item == (int)ShopItemGetItem.Silver_Box) {
					shopItemInfo.propType = KnapsackProp.Silver_Box;
				} else if (item.Value.get_item == (int)ShopItemGetItem.Gold_Box) {
					shopItemInfo.propType = KnapsackProp.Gold_Box;
				} else if (item.Value.get_item == (int)ShopItemGetItem.Ghost_Box) {
					shopItemInfo.propType = KnapsackProp.Ghost_Box;
				}
				allShopItemInfo_Box.Add(shopItemInfo.ID, shopItemInfo);
				if (!ItemToId.ContainsKey(item.Value.get_item)) {
					ItemToId.Add(item.Value.get_item, shopItemInfo.ID);
				}
			} else if ("box".Equals(item.Value.store_type) && item.Value.for_sale != (int)DesForSale.ForSale) {
				if (!ItemToId.ContainsKey(item.Value.get_item)) {
					ItemToId.Add(item.Value.get_item, item.Key);
				}
			}
		}
	}

	//根据货币数量获取ShopItemID
	public int GetShopIdByPrice(float price) {
		// Returns the ID of the first diamond offer whose costNumber equals the price truncated to
		// int, or -1 if none does. Example: 30f gives ID 2, while 29.9f truncates to 29 and gives
		// -1.
		foreach (KeyValuePair<int, ShopItemInfo> item in allShopItemInfo_Diamond) {
			if (item.Value.costNumber == (int)price) {
				return item.Value.ID;
			}
		}
		return -1;
	}

	/// <summary>
	/// Ignores a texture name it already has. A new sprite is stored, and announcement_data_changed
	/// fires with its name.
	/// </summary>
	public void AddAnnouncementSprite(string textureName, Sprite sprite) {
		if (!announcementSpriteList.ContainsKey(textureName)) {
			announcementSpriteList.Add(textureName, sprite);
			EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent<string>("announcement_data_changed", textureName);
		}
	}

	//获取公告关于性公告

	public List<AnnouncementData> GetAnnouncementData() {
		return allAnnouncementData;
	}
	//GetLastestAnnouncement
	public void GetAnnountmentData() {

		// Rebuilds the announcements from ArchiveData's cached JSON. The lists and sprites are
		// cleared first, so an empty string leaves nothing behind.
		allAnnouncementData.Clear();
		announcementImageList.Clear();
		announcementSpriteList.Clear();

		string announcementData = ArchiveData.GetInstance().GetAnnouncement();

		if (announcementData == string.Empty) {
			return;
		}

		// When the static update flag is set, the locally stored announcement icon data is deleted
		// and the flag is reset.
		if (isAnnouncementUpdate) {
			GameUtility.GetInstance().DeleteLoaclAnnouncementIconMessage();
			isAnnouncementUpdate = false;
		}

		// The JSON is an array. Each element needs prt, ctx and type, while tab, title and banner
		// are optional.
		JsonData jsonData = JsonMapper.ToObject(announcementData);
		Debug.Log(announcementData);
		for (int i = 0; i < jsonData.Count; i++) {
			//设置公告数据基本属性
			AnnouncementData announcementDataItem;
			announcementDataItem = new AnnouncementData();
			announcementDataItem.priority = (int)jsonData[i]["prt"];
			announcementDataItem.ctx = (string)jsonData[i]["ctx"];
			if (jsonData[i]["tab"] != null) {
				announcementDataItem.tab = (string)jsonData[i]["tab"];
			}
			if (jsonData[i]["title"] != null) {
				announcementDataItem.title = (string)jsonData[i]["title"];
			}
			if (jsonData[i]["banner"] != null) {
				announcementDataItem.url_Image = (string)jsonData[i]["banner"];
			}
			announcementDataItem.isContainImage = false;
			// type is read as an int and cast to AnnouncementType.
			announcementDataItem.type = (AnnouncementType)(int)jsonData[i]["type"];
			//添加资源
			if (announcementDataItem.type == AnnouncementType.ActionAnnouncement || announcementDataItem.type == AnnouncementType.GameAnnouncement) {
				// Only action and game announcements with a banner URL get an image. The image
				// name is GetMd5Hash of the URL plus the tab, so the same banner under two tabs
				// gets two names. The same URL and tab appearing twice makes Add throw.
				if (!string.IsNullOrEmpty(announcementDataItem.url_Image)) {
					announcementDataItem.isContainImage = true;//tab存在
					announcementDataItem.imageName = GameUtility.GetMd5Hash(announcementDataItem.url_Image + announcementDataItem.tab);
					announcementImageList.Add(announcementDataItem.imageName, announcementDataItem.url_Image);//注意tab
				}
			}

			allAnnouncementData.Add(announcementDataItem);
		}

		//请求公告资源
		GameUtility.GetInstance().DelayTime(0.001f, () => {
			// Texture loading is deferred through GameUtility's delay helper and is skipped when
			// no announcement has an image.
			if (announcementImageList.Count > 0) {
				GameUtility.GetInstance().LoadAnnouncementTextures(announcementImageList);
			}
		});
	}

	//获得roll公告列表
	public List<AnnouncementData> GetRollAnnouncementList() {
		// Returns a new list of the Roll-type announcements, in stored order.
		List<AnnouncementData> rollList = new List<AnnouncementData>();
		foreach (AnnouncementData item in allAnnouncementData) {
			if (item.type == AnnouncementType.Roll) {
				rollList.Add(item);
			}
		}
		return rollList;
	}

	public int GetAnnouncementDistrict() {
		return 1;
	}

	//关于留言板信息*********************************************************

	public Dictionary<int, ShopBuyFromServerInfo> ShopBuyFromServerInfoDic = new Dictionary<int, ShopBuyFromServerInfo>();
	/// <summary>
	/// Message board entries, put in newest-first order by the sort calls below. ClearGameData
	/// clears this list.
	/// </summary>
	private List<MessageBoardData> boardDataList = new List<MessageBoardData>();
	/// <summary>
	/// Messages from the server waiting to be merged by AddServerBoardMessageInBoardDataList, which
	/// does not clear this list.
	/// </summary>
	public List<MessageBoardData> boardDataListFromServer = new List<MessageBoardData>();

	//获得留言板消息
	public List<MessageBoardData> GetMessageBoardDataList() {
		// Returns the live list, so callers see later sorts and trims.
		return boardDataList;
	}
	//添加留言板消息
	public void AddServerBoardMessageInBoardDataList() {
		// Does nothing when the server list is empty. Otherwise it adds each message, which fires
		// event_messageBoard_update once per message and once more at the end.
		if (boardDataListFromServer.Count < 1) {
			return;
		}

		foreach (MessageBoardData item in boardDataListFromServer) {
			AddMessageBoardData(item);
		}
		EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_messageBoard_update");
	}

	//添加留言板消息
	public void AddMessageBoardData(MessageBoardData mbd) {
		Debug.Log("AddMessageBoardData");
		// Sorts newest first (by descending oldTime) only when there are more than two messages,
		// then trims and appends. The new message goes at the end and is sorted into place on the
		// next call.
		if (boardDataList.Count > 2) {
			boardDataList.Sort((MessageBoardData mbd1, MessageBoardData mbd2) => {
				return mbd2.oldTime.CompareTo(mbd1.oldTime);
			});
		}

		//--检验消息条数
		if (boardDataList.Count > 40) {
			// Removes the one element at index 40 when there are more than 40 entries, so the list
			// holds at most 41 after the add. Example: 41 sorted entries lose the oldest to leave
			// 40, then the new message makes 41.
			boardDataList.Remove(boardDataList[40]);
		}

		boardDataList.Add(mbd);

		EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_messageBoard_update");

	}
	//获得第一条信息
	public MessageBoardData GetFirstMessageBoardData() {
		// Returns the newest message by oldTime after sorting, or null when the list is empty.
		if (boardDataList.Count > 1) {
			boardDataList.Sort((MessageBoardData mbd1, MessageBoardData mbd2) => {
				return mbd2.oldTime.CompareTo(mbd1.oldTime);
			});
		}

		if (boardDataList.Count < 1) {
			return null;
		}

		if (boardDataList.Count > 0) {
			var _msg = boardDataList[0];
			return _msg;
		}
		return null;
	}

	//时间
	private long timeDifference;

	/// <summary>
	/// Stores local Unix seconds minus the server timestamp. The epoch is converted to local time,
	/// so subtracting it from DateTime.Now gives Unix seconds. Example: a server value of 1000
	/// while the local value is 1010 gives an offset of 10.
	/// </summary>
	private void SetTimeDifference() {
		System.DateTime dateTimeNow = System.DateTime.Now;
		System.DateTime dt1970 = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
		//当前时间
		long newTimeInt = (long)(dateTimeNow - dt1970).TotalSeconds;
		timeDifference = newTimeInt - long.Parse(TimeStap);
	}

	public long GetTimeDifference() {
		return timeDifference;
	}

	/// <summary>
	/// Inventory counters set from keys 101, 102 and 103 in DealKnapsackInfoMessage.
	/// </summary>
	private int changeNameCardsNum;
	private int smallHornNum;
	private int resurrctionCardNum;

	//道具
	//背包物品数量（改名卡，喇叭，复活卡，）
	public void SetChangeNameCardsNum(int num) {
		changeNameCardsNum = num;
	}
	public int GetChangeNameCardsNum() {
		return changeNameCardsNum;
	}
	public void SetSmallHornNum(int num) {
		smallHornNum = num;
	}

	public int GetSmallHornNum() {
		return smallHornNum;
	}

	public void SetResurrctionCardNum(int num) {
		resurrctionCardNum = num;
	}
	public int GetResurrctionCardNum() {
		return resurrctionCardNum;
	}

	/// <summary>
	/// Clears the Store rows and reloads them keyed by id. LoadAllShopInfo builds every shop list
	/// from this dictionary.
	/// </summary>
	public void LoadShopBuyFromServerInfo() {
		ShopBuyFromServerInfoDic.Clear();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM Store;");
		while (query.Step()) {
			ShopBuyFromServerInfo data = new ShopBuyFromServerInfo();
			data.id = query.GetInteger("id");
			data.item = query.GetString("item");
			data.get_item = query.GetInteger("get_item");
			data.name = query.GetString("name");
			data.get_num = query.GetInteger("get_num");
			data.currency = query.GetInteger("currency");
			data.price = (float)query.GetDouble("price");
			data.index = query.GetInteger("index");
			data.description = query.GetString("description");
			data.iconString = query.GetString("icon");
			data.for_sale = query.GetInteger("for_sale");
			data.store_type = query.GetString("store_type");
			ShopBuyFromServerInfoDic.Add(data.id, data);
		}
		query.Release();
	}

	public bool IsSignedToday {
		get {
			return isSignedToday;
		}
		set {
			isSignedToday = value;
		}
	}

	/// <summary>
	/// Sign-in rewards with a positive show_num, keyed by reward id. allRewardDayNum lists their
	/// days in row order.
	/// </summary>
	public Dictionary<int, SignInRewardData> AllSignInRewardDataList = new Dictionary<int, SignInRewardData>();
	/// <summary>
	/// Rewards with a negative show_num, keyed by day.
	/// </summary>
	public Dictionary<int, SignInRewardData> normalSignInRewardList = new Dictionary<int, SignInRewardData>();
	public List<int> allRewardDayNum = new List<int>();
	private SignInRewardData sibData;
	/// <summary>
	/// Day-of-month numbers already signed; SetalreadySignInDays replaces this list.
	/// </summary>
	private List<int> alreadySignInDays = new List<int>();
	private bool isSignedToday;

	/// <summary>
	/// Sorts Sighin rows by the sign of show_num, and a row with show_num 0 is dropped. This method
	/// does not clear its target collections; ClearGameData does.
	/// </summary>
	public void LoadSignInRewardData() {
		List<GameSQLData.Sighin> datas = new List<GameSQLData.Sighin> ();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM Sighin;");
		while(query.Step()) {
			GameSQLData.Sighin data = new GameSQLData.Sighin ();
			data.reward_id = query.GetInteger("reward_id");
			data.reward_type = (SignInRewardType)query.GetInteger("reward_type");
			data.show_num = query.GetInteger("show_num");
			data.min_num = query.GetInteger("min_num");
			data.max_num = query.GetInteger("max_num");
			data.day = query.GetInteger("day");
			datas.Add (data);
		}
		query.Release();

		foreach (GameSQLData.Sighin data in datas) {
			sibData = new SignInRewardData();
			sibData.ID = data.reward_id;
			sibData.RewardType = data.reward_type;
			sibData.ShowNum = data.show_num;
			sibData.NumMin = data.min_num;
			sibData.NumMax = data.max_num;
			sibData.DayNum = data.day;
			if (sibData.ShowNum > 0) {//普通7天签到
				allRewardDayNum.Add(sibData.DayNum);
				AllSignInRewardDataList.Add(sibData.ID, sibData);
			} else if (sibData.ShowNum < 0) {
				normalSignInRewardList.Add(sibData.DayNum, sibData);
			}
		}
	}

	//获取连续签到的天数
	public int GetSignInRoleDays() {
		// Returns the day of the first Role-type reward in the positive list, or 22 if there is
		// none.
		foreach (SignInRewardData item in AllSignInRewardDataList.Values) {
			if (item.RewardType == SignInRewardType.Role) {
				return item.DayNum;
			}
		}
		return 22;
	}

	/// <summary>
	/// Marks today as signed when the list contains the current server day of the month. It only
	/// ever sets IsSignedToday to true, and it needs TimeStap to be set because it estimates the
	/// server time.
	/// </summary>
	public void SetalreadySignInDays(List<int> days) {
		if (days.Contains(GetTimeByTimeStap(GetNowTimeStap_Server()).Day)) {
			GetInstance().IsSignedToday = true;
		}
		alreadySignInDays = days;
	}

	//获取签到记录
	public List<int> GetalreadySignInDays() {
		return alreadySignInDays;
	}
	//根据时间戳得标准时间
	public System.DateTime GetTimeByTimeStap(string timeStap) {
		// Converts a Unix-seconds string to a local DateTime. Appending seven zeros multiplies by
		// 10^7, turning seconds into 100-nanosecond ticks: "60" becomes 600000000 ticks, one
		// minute after the epoch. The joined text must parse as a long.
		System.DateTime dt1970 = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
		long lTime = long.Parse(timeStap + "0000000");
		System.TimeSpan toNow = new System.TimeSpan(lTime);
		return dt1970.Add(toNow);
	}

	/// <summary>
	/// Estimates the current server Unix seconds as local seconds minus the offset stored by
	/// SetTimeDifference, since the two TimeStap terms cancel. Example: offset 10 and local 1030
	/// give theTime 20 and a result of 1020.
	/// </summary>
	public string GetNowTimeStap_Server() {
		System.DateTime dt1970 = System.TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));
		System.DateTime dateTimeNow = System.DateTime.Now;
		//当前时间
		long newTimeInt = (long)(dateTimeNow - dt1970).TotalSeconds;
		long theTime = newTimeInt - (long.Parse(TimeStap) + timeDifference);
		long serverNowTime = theTime + long.Parse(TimeStap);
		return serverNowTime.ToString();
	}

	//根据角色月份奖励查找对应角色，该函数后改，暂时固定法
	public RoleItem GetNowMonthSignInRole(int month) {
		// Finds a SignGet role whose price equals month, since LoadRoleData stores the month
		// there. Returns null if there is none.
		foreach (RoleItem item in RoleManager.GetInstance().AllRoleItem.Values) {
			if (item.roleInfo.buyRoleCostType == ShopItemType.SignGet && item.roleInfo.price == month) {
				return item;
			}
		}
		return null;
	}

	private ShopItemType getRoleType_RemindRoleBtn = ShopItemType.UnKnown;

	public ShopItemType GetRoleType_RemindRoleBtn {
		get {
			return getRoleType_RemindRoleBtn;
		}
		set {
			getRoleType_RemindRoleBtn = value;
			// When set to SignGet, the value falls back to UnKnown if the player already owns this
			// month's sign-in role. A SignGet role for the current month must exist, because the
			// lookup result is dereferenced and a null would throw.
			if (getRoleType_RemindRoleBtn == ShopItemType.SignGet) {
				if (Extensions.Contains(OwnRoleIDList, GetNowMonthSignInRole(GetTimeByTimeStap(GetNowTimeStap_Server()).Month).roleInfo.id)) {
					getRoleType_RemindRoleBtn = ShopItemType.UnKnown;
				}
			}
		}
	}

	private int remindRoleId = -1;

	public int RemindRoleId {
		get {
			return remindRoleId;
		}
		set {
			remindRoleId = value;
			// Any id the player already owns is replaced by -1, so the reminder only ever names an
			// unowned role or none at all.
			if (Extensions.Contains(OwnRoleIDList, remindRoleId)) {
				remindRoleId = -1;
			}
		}
	}

	//好友数据

	private List<FriendData> friendDataList_Single;//单人组队好友列表
	/// <summary>
	/// Starts as an empty list, whereas FriendDataList_Single starts null until it is assigned.
	/// </summary>
	private List<FriendData> friendDataList_Team = new List<FriendData>();

	public List<FriendData> FriendDataList_Single {
		get {
			return friendDataList_Single;
		}
		set {
			friendDataList_Single = value;
		}
	}

	public List<FriendData> FriendDataList_Team {
		get {
			return friendDataList_Team;
		}
		set {
			friendDataList_Team = value;
		}
	}

	public int PlayerNumInGame;

	public int mainScenceIndex;

	public bool isChangedBG;

	public int PlayerCanSpeakSecondsNum = 5;

	/// <summary>
	/// Parses a JSON object keyed by role id strings, each holding lv and an sk array of skill ids.
	/// It rebuilds the owned-role ids, which also rebuilds OwnRoleList, and oriList, then pushes
	/// the levels and skills into RoleManager. Each key must parse as an int, or int.Parse throws.
	/// </summary>
	public void DealRoleInfoMessage(string value) {
		JsonData jsonValue = JsonMapper.ToObject(value);
		List<int> ownRoleIDList = new List<int>();
		oriList = new List<OwnRoleInfo>();
		foreach (string roleID in jsonValue.Keys) {
			OwnRoleInfo or = new OwnRoleInfo();

			int _roleID = int.Parse(roleID);

			ownRoleIDList.Add(_roleID);

			int _lv = (int)jsonValue[roleID]["lv"];
			// The sk node is serialised back to JSON and read again as an int array.
			int[] _skillIDList = JsonMapper.ToObject<int[]>(jsonValue[roleID]["sk"].ToJson());

			or.roleId = _roleID;
			or.lv = _lv;
			or.skillIdList = _skillIDList;

			oriList.Add(or);
		}
		OwnRoleIDList = ownRoleIDList.ToArray();

		UpdateRoleLevelAndRune();
	}

	/// <summary>
	/// Null until the first DealRoleInfoMessage call. UpdateRoleLevelAndRune iterates it, so
	/// calling that method first would throw.
	/// </summary>
	private List<OwnRoleInfo> oriList;

	public bool taskCompleted;

	public System.Collections.ArrayList giftRole;

	public System.Collections.ArrayList giftProp;

	/// <summary>
	/// Copies each owned role's level and skills onto RoleManager's role item, which must exist for
	/// every id. Skill ids beyond the item's slots are dropped, and slots beyond the received ids
	/// keep their values. Example: three slots and two ids update slots 0 and 1 only.
	/// </summary>
	public void UpdateRoleLevelAndRune() {
		foreach (OwnRoleInfo item in oriList) {
			var temp = RoleManager.GetInstance().AllRoleItem[item.roleId];
			temp.roleInfo.roleLevel = item.lv;
			for (int i = 0; i < item.skillIdList.Length; i++) {
				if (i < temp.roleInfo.skillList.Count) {
					temp.roleInfo.skillList[i] = (SkillType)item.skillIdList[i];
				}
			}
			temp.UpdateRoleStarState();
		}
	}

	/// <summary>
	/// Reads item counts from a JSON object keyed by numeric item codes. Any known code missing
	/// from the message resets its counter to 0, so the message has to list the whole inventory for
	/// counts to survive.
	/// </summary>
	public void DealKnapsackInfoMessage(string knapsackMessage) {
		JsonData jd = JsonMapper.ToObject(knapsackMessage); //道具

		if (jd.Keys.Contains("101")) {
			int playerChangeNameCardsNum = (int)(jd["101"]);
			SetChangeNameCardsNum(playerChangeNameCardsNum);
		} else {
			SetChangeNameCardsNum(0);
		}

		if (jd.Keys.Contains("102")) {
			int playerSmallHornNum = (int)(jd["102"]);
			SetSmallHornNum(playerSmallHornNum);
		} else {
			SetSmallHornNum(0);
		}

		if (jd.Keys.Contains("103")) {
			int playerResurrctionCardNum = (int)(jd["103"]);
			SetResurrctionCardNum(playerResurrctionCardNum);
		} else {
			SetResurrctionCardNum(0);
		}

		if (jd.Keys.Contains("111")) {
			int playerRuneA_Num = (int)(jd["111"]);
			Rune_A_Number = playerRuneA_Num;
		} else {
			Rune_A_Number = 0;
		}

		if (jd.Keys.Contains("112")) {
			int playerRuneB_Num = (int)(jd["112"]);
			Rune_B_Number = playerRuneB_Num;
		} else {
			Rune_B_Number = 0;
		}

		if (jd.Keys.Contains("113")) {
			int playerRuneC_Num = (int)(jd["113"]);
			Rune_C_Number = playerRuneC_Num;
		} else {
			Rune_C_Number = 0;
		}

		if (jd.Keys.Contains("114")) {
			int playerRuneD_Num = (int)(jd["114"]);
			Rune_D_Number = playerRuneD_Num;
		} else {
			Rune_D_Number = 0;
		}

		if (jd.Keys.Contains("115")) {
			int playerRuneR_Num = (int)(jd["115"]);
			Rune_R_Number = playerRuneR_Num;
		} else {
			Rune_R_Number = 0;
		}

		if (jd.Keys.Contains("116")) {
			int playerRuneS_Num = (int)(jd["116"]);
			Rune_S_Number = playerRuneS_Num;
		} else {
			Rune_S_Number = 0;
		}

		if (jd.Keys.Contains("117")) {
			int playerOwnRuneDustyNum = (int)(jd["117"]);
			PlayerOwnRuneDustyNum = playerOwnRuneDustyNum;
		} else {
			PlayerOwnRuneDustyNum = 0;
		}

		if (jd.Keys.Contains("121")) {
			int playerBronze_Box_Number = (int)(jd["121"]);
			Bronze_Box_Number = playerBronze_Box_Number;
		} else {
			Bronze_Box_Number = 0;
		}

		if (jd.Keys.Contains("122")) {
			int playerSilver_Box_Number = (int)(jd["122"]);
			Silver_Box_Number = playerSilver_Box_Number;
		} else {
			Silver_Box_Number = 0;
		}

		if (jd.Keys.Contains("123")) {
			int playerGold_Box_Number = (int)(jd["123"]);
			Gold_Box_Number = playerGold_Box_Number;
		} else {
			Gold_Box_Number = 0;
		}

		if (jd.Keys.Contains("124")) {
			int playerGhost_Box_Number = (int)(jd["124"]);
			Ghost_Box_Number = playerGhost_Box_Number;
		} else {
			Ghost_Box_Number = 0;
		}

		// Codes 131 and 132 are read twice: here they set Lottery_Number and SuperLottery_Number,
		// and at the end they also set the raffle ticket counters.
		if (jd.Keys.Contains("131")) {
			int playerLottery_Number = (int)(jd["131"]);
			Lottery_Number = playerLottery_Number;
		} else {
			Lottery_Number = 0;
		}

		if (jd.Keys.Contains("132")) {
			int playerSuperLottery_Number = (int)(jd["132"]);
			SuperLottery_Number = playerSuperLottery_Number;
		} else {
			SuperLottery_Number = 0;
		}

		if (jd.Keys.Contains("104")) {
			int playerDoubleExpCard_Day3_num = (int)(jd["104"]);
			DoubleExpCard_Day3_Num = playerDoubleExpCard_Day3_num;
		} else {
			DoubleExpCard_Day3_Num = 0;
		}

		if (jd.Keys.Contains("105")) {
			int playerDoubleExpCard_Day7_num = (int)(jd["105"]);
			DoubleExpCard_Day7_Num = playerDoubleExpCard_Day7_num;
		} else {
			DoubleExpCard_Day7_Num = 0;
		}

		if (jd.Keys.Contains("106")) {
			int playerDoubleExpCard_Times_num = (int)(jd["106"]);
			DoubleExpCard_Times_Num = playerDoubleExpCard_Times_num;
		} else {
			DoubleExpCard_Times_Num = 0;
		}

		if (jd.Keys.Contains("131")) {
			int playerCommonRaffleTicketsNum = (int)jd["131"];
			CommonRaffleTicketsNum = playerCommonRaffleTicketsNum;
		} else {
			CommonRaffleTicketsNum = 0;
		}

		if (jd.Keys.Contains("132")) {
			int playerSupperRaffleTicketsNum = (int)jd["132"];
			SupperRaffleTicketsNum = playerSupperRaffleTicketsNum;
		} else {
			SupperRaffleTicketsNum = 0;
		}
	}

	//每日任务
	//加载每日任务
	private void LoadDailyTaskInfo() {
		// Clears the Mission rows and reloads them keyed by id. DealMissions writes progress onto
		// these objects.
		dailyTaskDic.Clear();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM Mission;");
		while (query.Step()) {
			DailyTaskInfo dailyTaskInfo = new DailyTaskInfo();
			dailyTaskInfo.id = query.GetInteger("id");

			dailyTaskInfo.taskTitle = query.GetString("name");
			dailyTaskInfo.taskDes = query.GetString("desc");
			dailyTaskInfo.targetNum = query.GetInteger("target_num");
			dailyTaskInfo.rewardLiveness = query.GetInteger("activity");
			dailyTaskInfo.rewardType = (RewardType)query.GetInteger("reward_type");
			dailyTaskInfo.taskRewardNum = query.GetInteger("reward_num");
			dailyTaskInfo.iconString = query.GetString("icon");
			dailyTaskDic.Add(dailyTaskInfo.id, dailyTaskInfo);
		}
		query.Release();
	}

	//任务相关:
	//玩家完成所需的任务数目进度
	private Dictionary<int, DailyTaskInfo> dailyTaskDic = new Dictionary<int, DailyTaskInfo>();
	//玩家今天的任务列表[任务id，完成进度]
	private Dictionary<int, DailyTaskInfo> todayDailyTaskDic = new Dictionary<int, DailyTaskInfo>();
	/// <summary>
	/// Today's tasks in display order, rebuilt by DealTodayMissions.
	/// </summary>
	public List<DailyTaskInfo> dailyTaskInfoList = new List<DailyTaskInfo>();

	public Dictionary<int, DailyTaskInfo> GetTodayDailyTaskDic() {
		return todayDailyTaskDic;
	}

	/// <summary>
	/// Parses a JSON object mapping task id strings to progress values and keeps only the ids
	/// present in dailyTaskDic. Progress is written onto the shared DailyTaskInfo objects, so
	/// todayDailyTaskDic and dailyTaskDic hold the same instances.
	/// </summary>
	public void DealMissions(string missions, Action<bool> callback = null) {
		todayDailyTaskDic.Clear();
		JsonData jd = JsonMapper.ToObject(missions);
		foreach (string taskId in jd.Keys) {
			int _taskId = -1;
			int nowProgress = -2;
			bool result = int.TryParse(taskId, out _taskId);
			if (result && _taskId != -1) {
				int temint = -2;
				float v = -2;
				// Progress is parsed from the node's text when that text is an int; otherwise the
				// node is cast to long and truncated to int.
				bool r = int.TryParse(jd[taskId].ToString(), out temint);
				if (r) {
					nowProgress = temint;
				} else {
					v = (long)jd[taskId];
					nowProgress = (int)v;
				}
				if (dailyTaskDic.ContainsKey(_taskId)) {
					dailyTaskDic[_taskId].nowProgress = nowProgress;
					todayDailyTaskDic.Add(_taskId, dailyTaskDic[_taskId]);
				}
			}
		}
		DealTodayMissions(callback);
	}

	private void DealTodayMissions(Action<bool> callback = null) {
		// Both flags are recomputed from scratch. Progress equal to the RewardStates value means
		// the reward was taken; otherwise progress at or above targetNum means the task is
		// complete.
		foreach (var DTI in todayDailyTaskDic) {
			DTI.Value.isGotDailyTaskReward = false;
			DTI.Value.isCompleteDailyTask = false;
			if (DTI.Value.nowProgress == (int)TaskProgressType.RewardStates) {
				DTI.Value.isGotDailyTaskReward = true;
			} else if (DTI.Value.targetNum <= DTI.Value.nowProgress) {
				DTI.Value.isCompleteDailyTask = true;
			}
		}
		dailyTaskInfoList = todayDailyTaskDic.Values.ToList();
		dailyTaskInfoList.Sort((DailyTaskInfo temp1, DailyTaskInfo temp2) => {
			// Orders unrewarded tasks before rewarded ones (weight 4), then completed before
			// incomplete (weight 2), then ascending id. Example: a completed, unrewarded task
			// against an incomplete one gives 0 − 2 ± 1, which is negative, so the completed task
			// comes first.
			return -(temp2.isGotDailyTaskReward.CompareTo(temp1.isGotDailyTaskReward) * 4) - temp1.isCompleteDailyTask.CompareTo(temp2.isCompleteDailyTask) * 2 + temp1.id.CompareTo(temp2.id);

		});
		if (callback != null) {
			callback(true);
		}
	}
	
	
	//每日活跃度
	private void LoadDailyLivenessData() {
		// Clears and reloads ActivityReward rows into both the ordered list and the id-keyed
		// dicLiv, which share the same objects.
		dicLiv.Clear();
		dailyLivenessList.Clear();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM ActivityReward;");
		while (query.Step()) {
			DailyLivenessInfo dailyLivenessInfo = new DailyLivenessInfo();
			dailyLivenessInfo.id = query.GetInteger("id");
			dailyLivenessInfo.activity = query.GetInteger("activity");
			dailyLivenessInfo.desc = query.GetString("desc");
			dailyLivenessInfo.reward_num1 = query.GetInteger("reward_num1");
			dailyLivenessInfo.reward_type1 = (RewardType)query.GetInteger("reward_type1");
			dailyLivenessInfo.reward_num2 = query.GetInteger("reward_num2");
			dailyLivenessInfo.reward_type2 = (RewardType)query.GetInteger("reward_type2");
			dailyLivenessInfo.reward_num3 = query.GetInteger("reward_num3");
			dailyLivenessInfo.reward_type3 = (RewardType)query.GetInteger("reward_type3");
			dailyLivenessInfo.iconString = query.GetString("icon");
			dailyLivenessList.Add(dailyLivenessInfo);
			dicLiv.Add(dailyLivenessInfo.id, dailyLivenessInfo);
		}
		query.Release();
	}

	//每日活跃度
	public List<DailyLivenessInfo> dailyLivenessList = new List<DailyLivenessInfo>();
	//任务相关:
	private Dictionary<int, DailyLivenessInfo> dicLiv = new Dictionary<int, DailyLivenessInfo>();

	/// <summary>
	/// Marks each liveness reward as got when its state equals IsComplete, and as not got
	/// otherwise. Ids missing from the message keep their previous flag, and an id not in dicLiv
	/// makes the indexer throw.
	/// </summary>
	public void DealLivenessDataInfo(string liveness) {
		JsonData jd = JsonMapper.ToObject(liveness);
		foreach (string id in jd.Keys) {
			int lid = -1;
			int state = -2;
			bool result = int.TryParse(id, out lid);
			if (result && lid != -1) {

				state = (int)jd[id];

				if (state == (int)TaskProgressType.IsComplete) {
					dicLiv[lid].isGot = true;
				} else {
					dicLiv[lid].isGot = false;
				}
			}
		}
	}

	//检查是否要重连游戏
	public bool checkReConnectGame() {
		// Only an empty DcGame counts as no pending game; any other value, null included, returns
		// true.
		if (string.Empty.Equals(DcGame)) {
			return false;
		}
		return true;
	}
	//检查是否有宝箱
	public bool checkHasBox() {
		// Any nonzero box count, including a negative one, counts as having a box.
		if (Bronze_Box_Number != 0 || Silver_Box_Number != 0 || Gold_Box_Number != 0 || Ghost_Box_Number != 0) {
			return true;
		}
		return false;
	}

	private bool isGodLike;

	public void SetIsGodLike(bool value) {
		isGodLike = value;
	}

	public bool GetIsGoldLike() {
		return isGodLike;
	}

	/// <summary>
	/// Set by LoadSurvivalDesKillData from the last kill_num key it loaded.
	/// </summary>
	public int likeGoldKillNum;

	/// <summary>
	/// Ladder rows keyed by id, cleared and reloaded by LoadLadderData.
	/// </summary>
	public Dictionary<int, LadderLevel> ladderDic = new Dictionary<int, LadderLevel>();

	private bool isMVP;

	public void SetIsMVP(bool value) {
		isMVP = value;
	}

	public bool GetIsMVP() {
		return isMVP;
	}

	public int gameStartExp;

	public int gameStartLevel = 1;

	public bool isFromBackApplication;

	private void LoadLadderData() {
		ladderDic.Clear();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM Ladder;");
		while (query.Step()) {
			LadderLevel data = new LadderLevel();
			data.id = query.GetInteger("id");
			data.rank_name = query.GetString("rank_name");
			data.reward_num1 = query.GetInteger("reward_num1");
			data.reward_type1 = (RewardType)query.GetInteger("reward_type1");
			data.reward_num2 = query.GetInteger("reward_num2");
			data.reward_type2 = (RewardType)query.GetInteger("reward_type2");
			data.reward_num3 = query.GetInteger("reward_num3");
			data.reward_type3 = (RewardType)query.GetInteger("reward_type3");
			data.icon = query.GetString("icon");
			ladderDic.Add(data.id, data);
		}
		query.Release();
	}

	public bool isShowExpCardRemainingTime() {
		System.DateTime dateTimeNow = System.DateTime.Now;
		int nowtime = GameUtility.ConvertDateTimeInt(dateTimeNow);
		// Returns true while GameUtility's integer form of the local time does not exceed
		// ExpCardRemainingTime_Day; equal values still count as showing.
		if (nowtime > ExpCardRemainingTime_Day) {
			return false;
		}
		return true;
	}

	public string DealTime() {

		System.DateTime dateTimeNow = System.DateTime.Now;
		// ExpCardRemainingTime_Day is read as Unix seconds and converted to local time.
		System.DateTime dateTimeCheck = GetInstance().GetTimeByTimeStap(ExpCardRemainingTime_Day.ToString());
		// If it falls on the same calendar day as now, only the time is shown, using the culture's
		// long time pattern (T); any other day is shown as yyyy-MM-dd.
		if (dateTimeNow.Year == dateTimeCheck.Year && dateTimeNow.Month == dateTimeCheck.Month && dateTimeNow.Day == dateTimeCheck.Day) {
			return dateTimeCheck.ToString("T");
		}
		return dateTimeCheck.ToString("yyyy-MM-dd");
	}
	//------新手引导----
	public int oldGuidanceStep;

	public bool IsNeedGuidanced {
		get {
			// Guidance is needed while the stored guide step is below biggestGuidanceStep, which
			// is 9 by default.
			return biggestGuidanceStep > PlayerGuideID;
		}
	}

	/// <summary>
	/// Beginning rows keyed by battle_num; GuidanceAISpeed reads entries 1 and 2.
	/// </summary>
	private void LoadGuidanceData() {
		guidanceDataDic.Clear();
		SQLiteQuery query = new SQLiteQuery(dbManager, "SELECT * FROM Beginning;");
		while (query.Step()) {
			GuidanceData data = new GuidanceData();
			data.battle_num = query.GetInteger("battle_num");
			data.ai_normal_speed = (float)query.GetDouble("ai_normal_speed");
			data.ai_fast_speed = (float)query.GetDouble("ai_fast_speed");
			data.find_angel_pro = (float)query.GetDouble("find_angel_pro");
			data.find_ghost_pro = (float)query.GetDouble("find_ghost_pro");
			data.game_time = (float)query.GetDouble("game_time");
			guidanceDataDic.Add(data.battle_num, data);
		}
		query.Release();
	}

	public Dictionary<int, GuidanceData> guidanceDataDic = new Dictionary<int, GuidanceData>();
	public int biggestGuidanceStep = 9;

	public void GuidanceAISpeed(GameData gameData) {
		// Guide steps 5 and 6 take AI speeds and discovery chances from entry 1, and steps 7 and 8
		// from entry 2; other steps change nothing. The entry used must exist, or the indexer
		// throws.
		if (PlayerGuideID <= 6 && PlayerGuideID >= 5) {
			gameData.GuidanceAIFastSpeed = guidanceDataDic[1].ai_fast_speed;
			gameData.GuidanceAINormalSpeed = guidanceDataDic[1].ai_normal_speed;
			ShowGhostRandomNum = guidanceDataDic[1].find_ghost_pro;
			ShowAngelRandom = guidanceDataDic[1].find_angel_pro;

		} else if (PlayerGuideID <= 8 && PlayerGuideID >= 7) {
			gameData.GuidanceAIFastSpeed = guidanceDataDic[2].ai_fast_speed;
			gameData.GuidanceAINormalSpeed = guidanceDataDic[2].ai_normal_speed;
			ShowGhostRandomNum = guidanceDataDic[2].find_ghost_pro;
			ShowAngelRandom = guidanceDataDic[2].find_angel_pro;
		}
	}
	//游戏内引导使用
	private float showGhostRandomNum = 0.1f;

	/// <summary>
	/// A chance used in-game during guidance. It is 0.1 until GuidanceAISpeed overwrites it, and
	/// ShowAngelRandom below works the same way.
	/// </summary>
	public float ShowGhostRandomNum {
		get {
			return showGhostRandomNum;
		}
		set {
			showGhostRandomNum = value;
		}
	}

	private float showAngelRandom = 0.1f;

	public float ShowAngelRandom {
		get {
			return showAngelRandom;
		}
		set {
			showAngelRandom = value;
		}
	}
}

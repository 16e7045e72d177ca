/*
 * Looks up UI prefabs, sprites, materials, Spine skeleton data and audio in Unity's Resources
 * folders. It builds each path string, mostly from localUIPath plus a folder and a name or number.
 * Most sprite getters load a prefab and return its SpriteRenderer's sprite, and the list getters
 * do the same for every renderer under a folder. Nothing is instantiated, so callers receive the
 * assets themselves. Instance methods are reached through GetInstance, which also loads
 * GrayscaleMaterial. The static ladder and grade lookups read dictionaries that loadUIResource
 * builds, so loadUIResource must run before getLadderForGrade or getGradeAwardForGrade.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Spine;
using Spine.Unity;
using System;

/// <summary>
/// GetInstance keeps one cached instance, but the public constructor lets other instances exist,
/// each with its own lazily filled chat caches.
/// </summary>
public class UIResourceManager
{
    /// <summary>
    /// Prefix for most resource paths. loadUIResource and several getters hard-code "UIInterface/"
    /// instead, so changing this field moves only the paths built from it.
    /// </summary>
    public string localUIPath = "UIInterface/";
    /// <summary>
    /// Stays null until the first GetInstance call loads it; later calls do not reload it.
    /// </summary>
    public static UnityEngine.Material GrayscaleMaterial;
    public UIResourceManager()
    {

    }
    private static UIResourceManager urmIst = null;
    /// <summary>
    /// Creates the instance on the first call and loads GrayscaleMaterial at the same time; every
    /// later call returns that same object.
    /// </summary>
    public static UIResourceManager GetInstance()
    {
        if (urmIst == null)
        {
            urmIst = new UIResourceManager();
            GrayscaleMaterial = Resources.Load<Material>("Materials/Grayscale");
        }
        return urmIst;
    }

   public static Sprite unLockRole;
   /// <summary>
   /// Ladder tier prefabs, filled by loadUIResource and also reachable through gradeGODic under
   /// these same names.
   /// </summary>
   public static GameObject bronze;
   public static GameObject silver;
   public static GameObject gold;
   public static GameObject platina;
   public static GameObject diamond;
   public static GameObject legend;

    /// <summary>
    /// Grade award prefabs, filled by loadUIResource; gradeAwardGODic keys each one by the number
    /// in its field name.
    /// </summary>
    public static GameObject Grade1;
    public static GameObject Grade3;
    public static GameObject Grade121;
    public static GameObject Grade122;
    public static GameObject Grade123;
    public static GameObject Grade124;

    public static GameObject GuidanceAwardItem;

    public static GameObject Lottery;

    public static GameObject SupperLottery;

    public static GameObject TurnplateRoleBG;

    /// <summary>
    /// Maps ladder icon names to tier prefabs; it stays null until loadUIResource runs.
    /// </summary>
    public static Dictionary<string, GameObject> gradeGODic;

    /// <summary>
    /// Maps award ids 1, 3 and 121 to 124 to prefabs; it stays null until loadUIResource runs.
    /// </summary>
    public static Dictionary<int, GameObject> gradeAwardGODic;

    /// <summary>
    /// Loads every static prefab and rebuilds both dictionaries as new objects, so a second call
    /// replaces them instead of throwing on duplicate keys. A prefab missing at its path is stored
    /// as a null value under its key rather than skipped.
    /// </summary>
    public static void loadUIResource()
    {
        gradeGODic = new Dictionary<string, GameObject>();
        gradeAwardGODic = new Dictionary<int, GameObject>();


        Debug.LogError("loadUIResourceloadUIResourceloadUIResource");
        bronze = Resources.Load<GameObject>("UIInterface/Ladder/bronze");
        silver = Resources.Load<GameObject>("UIInterface/Ladder/silver");
        gold = Resources.Load<GameObject>("UIInterface/Ladder/gold");
        platina = Resources.Load<GameObject>("UIInterface/Ladder/platina");
        diamond = Resources.Load<GameObject>("UIInterface/Ladder/diamond");
        legend = Resources.Load<GameObject>("UIInterface/Ladder/legend");
        Grade1 = Resources.Load<GameObject>("UIInterface/Grade/Grade1");
        Grade3 = Resources.Load<GameObject>("UIInterface/Grade/Grade3");

        Grade121 = Resources.Load<GameObject>("UIInterface/Grade/Grade121");
        Grade122 = Resources.Load<GameObject>("UIInterface/Grade/Grade122");
        Grade123 = Resources.Load<GameObject>("UIInterface/Grade/Grade123");
        Grade124 = Resources.Load<GameObject>("UIInterface/Grade/Grade124");

        // The shop and turnplate prefabs are loaded here but are not added to either dictionary.
        GuidanceAwardItem = Resources.Load<GameObject>("UIInterface/Shop/GuidanceAwardItem");
        Lottery = Resources.Load<GameObject>("UIInterface/Turnplate/Lottery");
        SupperLottery = Resources.Load<GameObject>("UIInterface/Turnplate/SupperLottery");
        TurnplateRoleBG = Resources.Load<GameObject>("UIInterface/Turnplate/TurnplateRoleBG");
        // These keys are matched against the icon strings that getLadderForGrade reads from ladder
        // data, so they must equal those values exactly.
        gradeGODic.Add("bronze", bronze);
        gradeGODic.Add("silver", silver);
        gradeGODic.Add("gold", gold);
        gradeGODic.Add("platina", platina);
        gradeGODic.Add("diamond", diamond);
        gradeGODic.Add("legend", legend);
        gradeAwardGODic.Add(1, Grade1);
        gradeAwardGODic.Add(3, Grade3);
        gradeAwardGODic.Add(121, Grade121);
        gradeAwardGODic.Add(122, Grade122);
        gradeAwardGODic.Add(123, Grade123);
        gradeAwardGODic.Add(124, Grade124);

    }

    /// <summary>
    /// Resolves a ladder id in two steps: the ladder entry in GamePlayData gives an icon name, and
    /// that name picks the tier prefab. For example, an entry whose icon is "gold" returns the gold
    /// prefab. An icon outside the six keys throws KeyNotFoundException, and gradeGODic is null if
    /// loadUIResource has not run.
    /// </summary>
    public static GameObject getLadderForGrade(int ladderNumID)
    {
        Debug.LogError(ladderNumID + "----" + GamePlayData.GetInstance().ladderDic.Count);
        string t = GamePlayData.GetInstance().ladderDic[ladderNumID].icon;

        Debug.LogError(gradeGODic.Count + "---" + t);
        return gradeGODic[t];

    }

    /// <summary>
    /// Only ids 1, 3, 121, 122, 123 and 124 are present; any other id throws KeyNotFoundException.
    /// </summary>
    public static GameObject getGradeAwardForGrade(int id)
    {
        return gradeAwardGODic[id];
    }


    /// <summary>
    /// Loads every SpriteRenderer under UIInterface/Tips and returns their sprites in the order
    /// LoadAll yields them; an empty folder gives an empty list.
    /// </summary>
    public List<Sprite> GetTips()
    {
        string path = localUIPath + "Tips";
        List<SpriteRenderer> srs = new List<SpriteRenderer>(Resources.LoadAll<SpriteRenderer>(path));
        List<Sprite> il = new List<Sprite>();
        foreach (SpriteRenderer sr in srs)
        {
            il.Add(sr.sprite);
        }
        return il;
    }

    /// <summary>
    /// Loaded on first request and kept in this instance. If the load returns null, the field stays
    /// null and the next call tries again.
    /// </summary>
    private GameObject chatItem;
    public GameObject getChatItem()
    {
        if (chatItem == null)
        {
            chatItem = Resources.Load<GameObject>("UIInterface/Matching/Chat/ChatItem");
        }
        return chatItem;
    }


    private GameObject systemRoomchatItem;

    public GameObject getSystemChatItem()
    {
        if (systemRoomchatItem == null)
        {
            systemRoomchatItem = Resources.Load<GameObject>("UIInterface/Matching/Chat/SystemRoomChatItem");
        }
        return systemRoomchatItem;
    }


    /// <summary>
    /// Caches the sprite rather than the prefab, so the prefab is loaded again only while the
    /// cached sprite is null.
    /// </summary>
    private Sprite selfChatItem;
    public Sprite getSelfChatItem()
    {
        if (selfChatItem == null)
        {
            selfChatItem = Resources.Load<GameObject>("UIInterface/Matching/Chat/SelfChatItemBG").GetComponent<SpriteRenderer>().sprite;
        }
        return selfChatItem;
    }

    public GameObject GetUIWindowPanelPrefab()
    {
        return Resources.Load<GameObject>("UIInterface/Common/UIWindowPanel");
    }

    /// <summary>
    /// The path comes from UIResourceDefines for the given UIType; if no prefab exists at that
    /// path, null is returned.
    /// </summary>
    public GameObject GetWindowPrefab(UIType type)
    {
        string path = UIResourceDefines.GetUIPrefabPath(type);
        return Resources.Load<GameObject>(path);
    }

    /// <summary>
    /// Returns the component on the loaded prefab asset, not on a scene object; nothing is
    /// instantiated here.
    /// </summary>
    public PhotonNetworkManagerPunBehaviour GetPhotonNetworkManagerPunBehaviour()
    {
        return Resources.Load<GameObject>("Common/NetworkScript").GetComponent<PhotonNetworkManagerPunBehaviour>();
    }

    public List<Sprite> GetMatchingNumberSprite()
    {
        string path = localUIPath + "Matching/MatchingNumber";
        List<SpriteRenderer> srs = new List<SpriteRenderer>(Resources.LoadAll<SpriteRenderer>(path));
        List<Sprite> il = new List<Sprite>();
        foreach (SpriteRenderer sr in srs)
        {
            il.Add(sr.sprite);
        }
        return il;
    }
    /// <summary>
    /// isMaster is appended as a number, so 1 loads Matching/MatchingFrame1 and 0 loads
    /// Matching/MatchingFrame0.
    /// </summary>
    public Sprite GetRoomItemFrame(int isMaster)
    {
        string path = localUIPath + "Matching/MatchingFrame";
        return Resources.Load<GameObject>(path + isMaster).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// true maps to TeamIcon1 and false to TeamIcon2 under Matching/TeamIcon, and the path is
    /// logged as a warning before loading.
    /// </summary>
    public Sprite GetMatchingTeamIcon(bool isLeft)
    {
        string path = localUIPath + "Matching/TeamIcon/TeamIcon" + (isLeft ? "1" : "2");
        Debug.LogWarning(path);
        return Resources.Load<GameObject>(path).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// true loads SelfOrEnemyFrame1 and false loads SelfOrEnemyFrame2.
    /// </summary>
    public Sprite GetMatchingItemFrame(bool isSelf)
    {
        string path = localUIPath + "Matching/SelfOrEnemyFrame" + (isSelf ? "1" : "2");
        Debug.LogWarning(path);
        return Resources.Load<GameObject>(path).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// Same pattern as GetTips, reading the RetrievePassword/Number folder.
    /// </summary>
    public List<Sprite> GetReGetPasswordSprite()
    {
        string path = localUIPath + "RetrievePassword/Number";
        List<SpriteRenderer> srs = new List<SpriteRenderer>(Resources.LoadAll<SpriteRenderer>(path));
        List<Sprite> il = new List<Sprite>();
        foreach (SpriteRenderer sr in srs)
        {
            il.Add(sr.sprite);
        }
        return il;
    }

    public GameObject GetFriendsListItemPrefab()
    {
        string path = localUIPath + "Friend/FriendItem";
        return Resources.Load<GameObject>(path);
    }

    public Sprite GetFriendsItemBgAdd()
    {
        string path = localUIPath + "Friend/BgAdd";
        return Resources.Load<GameObject>(path).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// The enum member name from ToString is appended to Friend/Bg, so each FriendState value needs
    /// a prefab with a matching name.
    /// </summary>
    public Sprite GetFriendsItemBg(FriendState state)
    {
        string path = localUIPath + "Friend/Bg";
        return Resources.Load<GameObject>(path + state.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// Uses the same enum-name suffix rule as GetFriendsItemBg, under Friend/Invite.
    /// </summary>
    public Sprite GetInviteBtnSprite(FriendState state)
    {
        string path = localUIPath + "Friend/Invite";
        return Resources.Load<GameObject>(path + state.ToString()).GetComponent<SpriteRenderer>().sprite;
    }

    //Role
    public Sprite GetRoleSprite(string name)
    {
        // Shares this folder with GetHeadSprite; name is the prefab's file name inside it.
        string path = localUIPath + "Role/RoleSprites/";

        Sprite rs = Resources.Load<GameObject>(path + name).GetComponent<SpriteRenderer>().sprite;

        return rs;

    }

    /// <summary>
    /// For example, id 2 loads Role/RoleFrameSprite/RoleFrame2.
    /// </summary>
    public Sprite GetRoleFrameSprite(int id)
    {
        string path = localUIPath + "Role/RoleFrameSprite/RoleFrame";
        return Resources.Load<GameObject>(path + id).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// Builds the same path as GetGetStyleSpriteByRoleTag; the two differ only in the parameter
    /// name.
    /// </summary>
    public Sprite GetGetStyleSprite(string showGetStyleTag)
    {
        string path = localUIPath + "Role/GetStyle/";
        return Resources.Load<GameObject>(path + showGetStyleTag).GetComponent<SpriteRenderer>().sprite;
    }
    public Sprite GetGetStyleSpriteByRoleTag(string tag)
    {
        string path = localUIPath + "Role/GetStyle/";
        return Resources.Load<GameObject>(path + tag).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// Reads from the Player folder, outside localUIPath. sharedMaterial is the material asset
    /// itself, so edits to it affect every renderer that uses it.
    /// </summary>
    public Material GetRoleMaterial(string name)
    {
        return Resources.Load<GameObject>("Player/" + name).GetComponent<Renderer>().sharedMaterial;
    }

    /// <summary>
    /// Takes the Spine skeleton data from the SkeletonAnimation on the role prefab.
    /// GetRoleSkeletonDataAssetSkinName reads the initial skin from the same prefab, so callers
    /// should pass both the same name.
    /// </summary>
    public SkeletonDataAsset GetRoleSkeletonDataAsset(string name)
    {
        return Resources.Load<GameObject>("Player/" + name).GetComponent<SkeletonAnimation>().SkeletonDataAsset;
    }

    public string GetRoleSkeletonDataAssetSkinName(string name)
    {
        return Resources.Load<GameObject>("Player/" + name).GetComponent<SkeletonAnimation>().initialSkinName;
    }

    /// <summary>
    /// ShopItemType.Diamond selects the Diamond sprite; every other value falls back to Coin.
    /// </summary>
    public Sprite GetCurrencyTypeSprite(ShopItemType st)
    {
        string path = "Coin";
        if (st == ShopItemType.Diamond)
        {
            path = "Diamond";
        }
        string p = localUIPath + "Role/CurrencyType/" + path;
        return Resources.Load<GameObject>(p).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// Loads the Image component of the prefab at that path. Rank 1 gives
    /// Settlement/RankTitle/Title1, the same asset GetRankTitle loads as a GameObject while
    /// localUIPath keeps its default.
    /// </summary>
    public Image GetRankTitleImage(int rank)
    {
        string path = localUIPath + "Settlement/RankTitle/Title";
        return Resources.Load<Image>(path + rank);
    }
    /// <summary>
    /// This overload takes the whole file name, with no Title prefix added.
    /// </summary>
    public Image GetRankTitleImage(string rank)
    {
        string path = localUIPath + "Settlement/RankTitle/";
        return Resources.Load<Image>(path + rank);
    }
    /// <summary>
    /// For example, rank 3 loads Settlement/Rank/Rank3 as an Image.
    /// </summary>
    public Image GetRankResultImage(int rank)
    {
        string path = localUIPath + "Settlement/Rank/Rank";
        return Resources.Load<Image>(path + rank);
    }

    public GameObject GetFriendsListItemPrefab_Settlement()
    {
        string path = localUIPath + "Settlement/PlayerInfoItem";
        return Resources.Load<GameObject>(path);
    }

    /// <summary>
    /// Differs from the plain settlement item only in the _Survival suffix of the prefab name.
    /// </summary>
    public GameObject GetFriendsListItemPrefab_Settlement_Survival()
    {
        string path = localUIPath + "Settlement/PlayerInfoItem_Survival";
        return Resources.Load<GameObject>(path);
    }

    public Sprite GetSettleItemFrame(string name)
    {
        string path = localUIPath + "Settlement/Frame/";
        return Resources.Load<GameObject>(path + name).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// Flags come from Game/ensign, outside localUIPath, keyed by country name.
    /// </summary>
    public Sprite GetCountryFlag(string countryName)
    {
        return Resources.Load<GameObject>("Game/ensign/" + countryName).GetComponent<SpriteRenderer>().sprite;
    }


    public GameObject GetSettlementRolePrefab()
    {
        string path = localUIPath + "Settlement/SettlementRole";
        return Resources.Load<GameObject>(path);
    }

    public Sprite GetRank_New(int rank)
    {
        string path = localUIPath + "Settlement/RankForNew/Rank";
        return Resources.Load<GameObject>(path + rank).GetComponent<SpriteRenderer>().sprite;
    }


    /// <summary>
    /// Reads RankEnd plus the same number from the folder GetRank_New uses, so rank 2 gives
    /// RankForNew/RankEnd2.
    /// </summary>
    public Sprite GetRank_New_End(int rank)
    {
        string path = localUIPath + "Settlement/RankForNew/RankEnd";
        return Resources.Load<GameObject>(path + rank).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// Returns every GameObject under the folder as a new list; an empty folder gives an empty
    /// list.
    /// </summary>
    public List<GameObject> LoadAllFireWorkPrefab()
    {
        string path = localUIPath + "Settlement/FireWorkPrafab/";
        return new List<GameObject>(Resources.LoadAll<GameObject>(path));
    }

    public Sprite GetTeamIcon(bool isLeft)
    {
        string path = localUIPath + "Settlement/TeamIcon/TeamIcon" + (isLeft ? "1" : "2");
        Debug.LogWarning(path);
        return Resources.Load<GameObject>(path).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// Hard-codes the UIInterface prefix, so it ignores changes to localUIPath.
    /// </summary>
    public GameObject GetRankTitle(int rank)
    {
        return Resources.Load<GameObject>("UIInterface/Settlement/RankTitle/Title" + rank);
    }

    /// <summary>
    /// Calling .gameObject on a GameObject returns the object itself, so this is simply the loaded
    /// prefab.
    /// </summary>
    public GameObject GetRanItemObj()
    {
        string path = localUIPath + "Rank/RankItem";
        return Resources.Load<GameObject>(path).gameObject;
    }

    /// <summary>
    /// name and index are joined with no separator, so name "Tab" with index 2 gives Rank/Tab2.
    /// </summary>
    public Sprite GetBtnSprite(string name, int index)
    {
        string path = localUIPath + "Rank/";
        return Resources.Load<GameObject>(path + name + index).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetRankItemFrameSprite(int index)
    {
        string path = localUIPath + "Rank/RankItemFrame";
        return Resources.Load<GameObject>(path + index).GetComponent<SpriteRenderer>().sprite;
    }

    public List<AudioClip> GetAllAudioClip()
    {
        return new List<AudioClip>(Resources.LoadAll<AudioClip>("Music/"));
    }
    /// <summary>
    /// Maps a role id to its name through GamePlayData.AllRoleInfoDic, then loads from the
    /// GetRoleSprite folder, so it returns the same sprite GetRoleSprite gives for that name.
    /// </summary>
    public Sprite GetHeadSprite(int selectedPlayerId)
    {
        string playerSpriteName = GamePlayData.GetInstance().AllRoleInfoDic[selectedPlayerId].name;
        string path = localUIPath + "Role/RoleSprites/";

        Sprite sp = Resources.Load<GameObject>(path + playerSpriteName).GetComponent<SpriteRenderer>().sprite;
        return sp;
    }
    public GameObject GetDoMoveTipsObj()
    {
        string path = localUIPath + "Tip/DoMoveTips";
        return Resources.Load<GameObject>(path);
    }

    /// <summary>
    /// Loads the ShopItem component directly, so the prefab root must carry that component;
    /// otherwise the result is null.
    /// </summary>
    public ShopItem GetShopItem()
    {
        string path = localUIPath + "Shop/ShopItem";
        return Resources.Load<ShopItem>(path);
    }

    /// <summary>
    /// For example, id 5 loads Shop/CoinSprite/CoinSprite5; the diamond getter below mirrors this
    /// under DiamondSprite.
    /// </summary>
    public Sprite GetShopItemSprite(int id)
    {
        string path = localUIPath + "Shop/CoinSprite/CoinSprite";
        return Resources.Load<GameObject>(path + id).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetShopitemDiamondSprite(int id)
    {
        string path = localUIPath + "Shop/DiamondSprite/DiamondSprite";
        return Resources.Load<GameObject>(path + id).GetComponent<SpriteRenderer>().sprite;
    }
    public Sprite GetShopitemPropSprite(string name)
    {
        string path = localUIPath + "Shop/PropSprite/";
        return Resources.Load<GameObject>(path + name).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetShopitemCostTypeSprite(string name)
    {
        string path = localUIPath + "Shop/CostTypeSprite/";
        return Resources.Load<GameObject>(path + name).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetShopitemFrameSprite(string name)
    {
        string path = localUIPath + "Shop/ShopFrame/";
        return Resources.Load<GameObject>(path + name).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// This and the next two property sprites use fixed names under Shop/Property and take no
    /// arguments.
    /// </summary>
    public Sprite GetShopPropertySprite()
    {
        string path = localUIPath + "Shop/Property/WatchProperty";
        return Resources.Load<GameObject>(path).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetShopAdsPropertySprite()
    {
        string path = localUIPath + "Shop/Property/WatchBtnSprite";
        return Resources.Load<GameObject>(path).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetShopOthersPropertySprite()
    {
        string path = localUIPath + "Shop/Property/UsedCoinsBtnSprite";
        return Resources.Load<GameObject>(path).GetComponent<SpriteRenderer>().sprite;
    }
    public List<Sprite> GetAllHelpSprite()
    {
        string path = localUIPath + "Help/HelpSprite";
        List<SpriteRenderer> srs = new List<SpriteRenderer>(Resources.LoadAll<SpriteRenderer>(path));
        List<Sprite> il = new List<Sprite>();
        foreach (SpriteRenderer sr in srs)
        {
            il.Add(sr.sprite);
        }
        return il;
    }

    /// <summary>
    /// Appends the number, so 7 gives SignIn/SignInFrame7; GetSignInAlready follows the same rule
    /// with SignInAlready.
    /// </summary>
    public Sprite GetSignInFrameSprite(int i)
    {
        string path = localUIPath + "SignIn/SignInFrame";
        return Resources.Load<GameObject>(path + i).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetSignInAlready(int i)
    {
        string path = localUIPath + "SignIn/SignInAlready";
        return Resources.Load<GameObject>(path + i).GetComponent<SpriteRenderer>().sprite;
    }

    public List<Sprite> GetSignInSprites()
    {
        string path = localUIPath + "SignIn/Number";
        List<SpriteRenderer> srs = new List<SpriteRenderer>(Resources.LoadAll<SpriteRenderer>(path));
        List<Sprite> il = new List<Sprite>();
        foreach (SpriteRenderer sr in srs)
        {
            il.Add(sr.sprite);
        }
        return il;
    }

    /// <summary>
    /// Returns the MessageBoardItem component of the prefab, or null if the root lacks it.
    /// </summary>
    public MessageBoardItem GetMessageBoardItem()
    {
        string path = localUIPath + "MessageBoard/MessageBoardItem";
        return Resources.Load<MessageBoardItem>(path);
    }


    /// <summary>
    /// The game-scene assets in this group read from Game/ rather than from localUIPath.
    /// </summary>
    public SurvivalPlayerItem GetSurvivalItem()
    {
        string path = "Game/SurvivalPlayerItem";
        return Resources.Load<SurvivalPlayerItem>(path);
    }

    /// <summary>
    /// effect is the file name under Game/Survival/KillDesSprite.
    /// </summary>
    public Image GetKillEffect(string effect)
    {
        string path = "Game/Survival/KillDesSprite/" + effect;
        return Resources.Load<Image>(path);
    }

    /// <summary>
    /// Same list pattern as GetTips, but reading Game/NightNumber outside localUIPath.
    /// </summary>
    public List<Sprite> GetGameNight()
    {
        string path = "Game/NightNumber";
        List<SpriteRenderer> srs = new List<SpriteRenderer>(Resources.LoadAll<SpriteRenderer>(path));
        List<Sprite> il = new List<Sprite>();
        foreach (SpriteRenderer sr in srs)
        {
            il.Add(sr.sprite);
        }
        return il;
    }

    public List<Sprite> GetCountDownNum_SurvivalSprites()
    {
        string path = "Game/GameCountDownNum";
        List<SpriteRenderer> srs = new List<SpriteRenderer>(Resources.LoadAll<SpriteRenderer>(path));
        List<Sprite> il = new List<Sprite>();
        foreach (SpriteRenderer sr in srs)
        {
            il.Add(sr.sprite);
        }
        return il;
    }

    /// <summary>
    /// Loads the sprite from Game/Guidance/RoleUnLock on every call; nothing is cached.
    /// </summary>
    public Sprite getUnLockRole()
    {
        return Resources.Load<GameObject>("Game/Guidance/RoleUnLock").gameObject.GetComponent<SpriteRenderer>().sprite;
    }

    public GameObject KnapsackItemPrefab()
    {
        string path = localUIPath + "Knapsack/knapsackItem";
        return Resources.Load<GameObject>(path);
    }

    /// <summary>
    /// name is the prop sprite's file name under Knapsack/KnapsackPropSprite.
    /// </summary>
    public Sprite GetKnapsackItemSprite(string name)
    {
        string path = localUIPath + "Knapsack/KnapsackPropSprite/";
        return Resources.Load<GameObject>(path + name).GetComponent<SpriteRenderer>().sprite;
    }


    public List<Sprite> GetAllBG()
    {
        string path = localUIPath + "MainInterface/BG";
        List<SpriteRenderer> srs = new List<SpriteRenderer>(Resources.LoadAll<SpriteRenderer>(path));
        List<Sprite> il = new List<Sprite>();
        foreach (SpriteRenderer sr in srs)
        {
            il.Add(sr.sprite);
        }
        return il;
    }


     
      /// <summary>
      /// Appends index, so 1 loads UpLevelUnLockRolePanel/UpLevelUnLockRolePanel1.
      /// </summary>
      public Sprite  GetUpLevelSprite(int index)
      {
        string path = localUIPath + "UpLevelUnLockRolePanel/UpLevelUnLockRolePanel";
        return Resources.Load<GameObject>(path + index).GetComponent<SpriteRenderer>().sprite;
    }
    /// <summary>
    /// The number is appended without padding, so 0 gives KillNum0, while the parameterless
    /// overload loads KillNum00; these are different assets.
    /// </summary>
    public Sprite GetHuntKillEffect(int killNum)
    {
        string path = localUIPath + "HuntKillEffect/KillNum";
        return Resources.Load<GameObject>(path + killNum).GetComponent<SpriteRenderer>().sprite;
    }
    public Sprite GetHuntKillEffect()
    {
        string path = localUIPath + "HuntKillEffect/KillNum";
        return Resources.Load<GameObject>(path + "00").GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// particleName is the prefab name under Game/GameParticle.
    /// </summary>
    public GameObject LoadParticle(string particleName)
    {
        return Resources.Load<GameObject>("Game/GameParticle/" + particleName);
    }

    public GameObject ComepleteHuntRank()
    {
        return Resources.Load<GameObject>("Game/Hunt/CompleteRankItem");
    }

    /// <summary>
    /// The skill and daily task prefabs hard-code the UIInterface prefix instead of using
    /// localUIPath.
    /// </summary>
    public GameObject GetSkillItem()
    {
        return Resources.Load<GameObject>("UIInterface/RoleSkill/RoleSkillItem");
    }


    public GameObject GetEquipSkillItem()
    {
        return Resources.Load<GameObject>("UIInterface/RoleSkill/EquipSkillItem");
    }

    public Sprite GetSkillIcon(string skill)
    {
        string path = localUIPath + "RoleSkill/RoleSkillSprite/";
        return Resources.Load<GameObject>(path + skill).GetComponent<SpriteRenderer>().sprite;
    }

    /// <summary>
    /// For example, frame 1 loads RoleSkill/RoleFrame/RoleFrame1.
    /// </summary>
    public Sprite GetSkillFrame(int frame)
    {
        string path = localUIPath + "RoleSkill/RoleFrame/RoleFrame";
        return Resources.Load<GameObject>(path + frame).GetComponent<SpriteRenderer>().sprite;
    }


    public GameObject GetDailyTaskLivenessRewardItem()
    {
        return Resources.Load<GameObject>("UIInterface/DailyTask/DailyTaskLivenessRewardItem");
    }

    public GameObject GetDailyTaskItem()
    {
        return Resources.Load<GameObject>("UIInterface/DailyTask/DailyTaskItem");
    }

    /// <summary>
    /// name is the file name under DailyTask/Liveness.
    /// </summary>
    public Sprite GetLiveness(string name)
    {
        string path = localUIPath + "DailyTask/Liveness/";
        return Resources.Load<GameObject>(path + name).GetComponent<SpriteRenderer>().sprite;
    }

    public Sprite GetDailyTaskItemSprite(string name)
    {
        string path = localUIPath + "DailyTask/DailyTaskItemSprites/";
        return Resources.Load<GameObject>(path + name).GetComponent<SpriteRenderer>().sprite;
    }


    /// <summary>
    /// Appends the ladder number, so 3 loads Ladder/LadderLegendNum/LadderLegendNum3.
    /// </summary>
    public Sprite GetLegendLadderNumSprite(int ladder)
    {
        string path = localUIPath + "Ladder/LadderLegendNum/LadderLegendNum";
        return Resources.Load<GameObject>(path + ladder).GetComponent<SpriteRenderer>().sprite;
    }

}

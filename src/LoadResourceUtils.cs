/*
 * Loads Unity prefabs and sprites from Resources folders into public static fields that other game
 * code reads directly. loadResouce is the entry point: it fills the map, settlement, guidance,
 * particle and icon fields, then calls loadUI and LoadKillDesAndSprite, so these fields hold null
 * until it has run. Most sprites are not loaded as Sprite assets; they are read from the
 * SpriteRenderer on a loaded prefab, so each of those prefabs must carry that component.
 * LoadMapItemResouces is separate: it loads one map prefab on demand and leaves the static fields
 * untouched.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 加载预设体
/// </summary>
public class LoadResourceUtils
{
    /// <summary>
    /// Prefab asset references shared by every caller; they are assets, not scene instances, so
    /// callers must instantiate them before placing them in a scene.
    /// </summary>
    public static GameObject wallGo;
    public static GameObject powerGo;
    public static GameObject hideGo;
    public static GameObject propBoxGo;
    public static GameObject lightnGo;
    public static GameObject GhostGo;
    public static GameObject EmpirGo;
    public static GameObject angelGo;

    /// <summary>
    /// Sprites taken from each prefab's SpriteRenderer at load time, so they are the same Sprite
    /// objects the prefabs use.
    /// </summary>
    public static Sprite PropBoxNomal;
    public static Sprite boxOpenSprite;
    public static Sprite oppositeOpenBoxFill;
    public static Sprite selfOpenBoxFill;
    public static Sprite oppositeHPMPBG;
    public static Sprite selfHPMPBG;
    public static Sprite PlayerTeamAImage;
    public static Sprite PlayerTeamBImage;


    public static GameObject testRed;
    public static GameObject testGreen;
    public static GameObject GameSceneResources;

    /// <summary>
    /// Settlement panels, rank titles and rank row prefabs, all loaded from the
    /// UIInterface/Settlement folder tree.
    /// </summary>
    public static GameObject EndRankPanel;
    public static GameObject EndRankPanel_Team;

    public static GameObject Title1;
    public static GameObject Title2;
    public static GameObject Title3;
    public static GameObject Title4;
    public static GameObject TitleLose;
    public static GameObject TitleWin;

    public static GameObject PlayerRankInfoItem;
    public static GameObject playerRankInfoIteamTeam;

    public static GameObject playerRankInfoIteamHunt;

    public static GameObject SettleResultPanel;
    public static GameObject SettleAddExpPanel;

    public static GameObject GuidanceGameUI;
    public static GameObject GuidanceOneArrow;
    public static GameObject GuidanceTwoArrow;
    public static GameObject GuidanceEndPos;
    public static GameObject GuidanceFindPathArrowRed;
    public static GameObject GuidanceFindPathArrowYellow;

    public static GameObject LevelUp;

    public static GameObject SelfbeCatch;

    public static GameObject PlayerDieParticle;

    public static GameObject ReadyGo;

    public static GameObject SelfCatchOther;
    public static GameObject OtherCatchOter;
    public static GameObject fogOfWar;
    public static GameObject fogOfUnit;

    public static GameObject dayComging;
    public static GameObject nightComing;

    public static GameObject TurnIntoGhost;

    public static GameObject TurnIntoAngel;

    public static GameObject PursuerMissLamster;

    public static GameObject CountDownParticle;
    public static Sprite AngelSprite;
    public static Sprite AngelFrameSprite;
    public static Sprite GhostSprite;
    public static Sprite GhostFrameSprite;

    public static GameObject HuntRankItem;

    public static Sprite killDialogeBg0;
    public static Sprite killDialogeBg1;
    public static Sprite AngelKill;
    public static Sprite GhostKill;

    public static GameObject voiceChat;

    /// <summary>
    /// The three countdown digit sprites are filled by loadUI, not by loadResouce's own body, but
    /// are still ready once loadResouce returns.
    /// </summary>
    public static Sprite AllotCountTimeNum3;
    public static Sprite AllotCountTimeNum2;
    public static Sprite AllotCountTimeNum1;

    public static GameObject TeammateInfoPlayerBG;
    public static Sprite greenHealthBar;
    public static Sprite yellowHealthBar;

    public static GameObject TeammateInfoPlayerBGRival;
    public static GameObject SinglemateInfoPlayerBGRival;
    public static Sprite unFlash;
    public static Sprite Flash;

    public static Sprite eatFlash;
    public static GameObject eatFlashGO;
    public static Sprite UneatFlash;

    public static Sprite yellow_Light;
    public static Sprite purple_Light;

    public static Sprite dayEffect;
    public static Sprite nightEffect;

    public static Sprite guidanceStartSprite;

    public static Sprite wifiRed;
    public static Sprite wifiYellow;
    public static Sprite wifiGreen;

    public static Sprite safeExp;
    public static Sprite unSafeExp;

    public static Sprite huntModeGhostTime;
    public static Sprite huntModeLamsterHpSlider;

    public static Sprite GhostImage;
    public static Sprite AngelImage;
    public static Sprite allSpriteMicrophone;
    public static Sprite allFrameSpriteMicrophone;
    /// <summary>
    /// Filled by LoadKillDesAndSprite and keyed by the name of each SpriteRenderer's GameObject; it
    /// is a new dictionary after every load, so references to an older instance are not updated.
    /// </summary>
    public static Dictionary<string, Sprite> killDesAndSprite;

    /// <summary>
    /// Loads the resouce.
    /// </summary>
    public static void loadResouce()
    {

        // Resources.Load paths are relative to a Resources folder and have no file extension; a
        // missing prefab returns null, and a plain GameObject field simply keeps that null without
        // any error.
        GameSceneResources = Resources.Load<GameObject>("Game/GameSceneResources");

        powerGo = Resources.Load<GameObject>("Map/Power");
        propBoxGo = Resources.Load<GameObject>("Map/PropBox");
        GhostGo = Resources.Load<GameObject>("Map/Ghost");
        EmpirGo = Resources.Load<GameObject>("Map/Empir");
        angelGo = Resources.Load<GameObject>("Map/Angel");
        lightnGo = Resources.Load<GameObject>("Game/Prop/Lightn");
        hideGo = Resources.Load<GameObject>("Map/Hide");
        // Each sprite line chains GetComponent and .sprite onto the loaded prefab, so a missing
        // prefab or one without a SpriteRenderer throws here. That stops loadResouce, and every
        // field assigned after the failing line, including those set in loadUI and the kill
        // dictionary, stays as it was.
        boxOpenSprite = Resources.Load<GameObject>("Game/Prop/boxopen").GetComponent<SpriteRenderer>().sprite;
        PropBoxNomal = Resources.Load<GameObject>("Game/Prop/PropBoxNomal").GetComponent<SpriteRenderer>().sprite;
        oppositeOpenBoxFill = Resources.Load<GameObject>("Game/Prop/oppositeOpenBoxFill").GetComponent<SpriteRenderer>().sprite;
        selfOpenBoxFill = Resources.Load<GameObject>("Game/Prop/selfOpenBoxFill").GetComponent<SpriteRenderer>().sprite;
        oppositeHPMPBG = Resources.Load<GameObject>("Game/oppositeHPMPBG").GetComponent<SpriteRenderer>().sprite;
        selfHPMPBG = Resources.Load<GameObject>("Game/selfHPMPBG").GetComponent<SpriteRenderer>().sprite;
        PlayerTeamAImage = Resources.Load<GameObject>("Game/PlayerTeamAImage").GetComponent<SpriteRenderer>().sprite;
        PlayerTeamBImage = Resources.Load<GameObject>("Game/PlayerTeamBImage").GetComponent<SpriteRenderer>().sprite;

        testRed = Resources.Load<GameObject>("Map/TestRed");
        testGreen = Resources.Load<GameObject>("Map/TestGreen");

        // Settlement UI prefabs are only stored as references here; nothing in this class
        // instantiates them.
        EndRankPanel = Resources.Load<GameObject>("UIInterface/Settlement/EndRankPanel");
        EndRankPanel_Team = Resources.Load<GameObject>("UIInterface/Settlement/EndRankPanel_Team");
        Title1 = Resources.Load<GameObject>("UIInterface/Settlement/RankTitle/Title1");
        Title2 = Resources.Load<GameObject>("UIInterface/Settlement/RankTitle/Title2");
        Title3 = Resources.Load<GameObject>("UIInterface/Settlement/RankTitle/Title3");
        Title4 = Resources.Load<GameObject>("UIInterface/Settlement/RankTitle/Title4");
        TitleLose = Resources.Load<GameObject>("UIInterface/Settlement/RankTitle/lose");
        TitleWin = Resources.Load<GameObject>("UIInterface/Settlement/RankTitle/Win");
        PlayerRankInfoItem = Resources.Load<GameObject>("UIInterface/Settlement/PlayerRankInfoItem");
        playerRankInfoIteamTeam = Resources.Load<GameObject>("UIInterface/Settlement/PlayerRankInfoItemTeam");

        playerRankInfoIteamHunt = Resources.Load<GameObject>("UIInterface/Settlement/PlayerRankInfoItemHunt");

        SettleResultPanel = Resources.Load<GameObject>("UIInterface/Settlement/SettleResultPanel");
        SettleAddExpPanel = Resources.Load<GameObject>("UIInterface/Settlement/SettleAddExpPanel");

        GuidanceGameUI = Resources.Load<GameObject>("Game/Guidance/GuidanceGameUI");
        GuidanceOneArrow = Resources.Load<GameObject>("Game/Guidance/GuidanceOneArrow");
        GuidanceTwoArrow = Resources.Load<GameObject>("Game/Guidance/GuidanceTwoArrow");
        GuidanceEndPos = Resources.Load<GameObject>("Game/Guidance/GuidanceEndPos");
        GuidanceFindPathArrowRed = Resources.Load<GameObject>("Game/Guidance/GuidanceFindPathArrowRed");
        GuidanceFindPathArrowYellow = Resources.Load<GameObject>("Game/Guidance/GuidanceFindPathArrowYellow");

        // Particle effect prefabs. Each assignment is independent, so the order within this block
        // matters only in that an exception higher up would skip them.
        PlayerDieParticle = Resources.Load<GameObject>("Game/GameParticle/PlayerDieParticle");

        SelfbeCatch = Resources.Load<GameObject>("Game/GameParticle/SelfbeCatch");

        OtherCatchOter = Resources.Load<GameObject>("Game/GameParticle/OtherCatchOter");
        dayComging = Resources.Load<GameObject>("Game/GameParticle/DayComing");
        nightComing = Resources.Load<GameObject>("Game/GameParticle/Night");
        SelfCatchOther = Resources.Load<GameObject>("Game/GameParticle/SelfCatchOther");
        LevelUp = Resources.Load<GameObject>("Game/GameParticle/LevelUp");
        ReadyGo = Resources.Load<GameObject>("Game/GameParticle/ReadyGo");

        TurnIntoGhost = Resources.Load<GameObject>("Game/GameParticle/Ghost");
        TurnIntoAngel = Resources.Load<GameObject>("Game/GameParticle/Angel");

        // Uses the same path as TurnIntoAngel, so this field and TurnIntoAngel are loaded from one
        // prefab.
        PursuerMissLamster = Resources.Load<GameObject>("Game/GameParticle/Angel");
        CountDownParticle = Resources.Load<GameObject>("Game/GameParticle/CountDown");

        fogOfWar = Resources.Load<GameObject>("Game/FogOfWar/FogOfWar");
        fogOfUnit = Resources.Load<GameObject>("Game/FogOfWar/FogOfWarUnit");

        HuntRankItem = Resources.Load<GameObject>("Game/HuntRankItem");

        // Angel and ghost icons follow the same SpriteRenderer pattern as above, so each of these
        // six prefabs must exist and carry that component.
        AngelSprite = Resources.Load<GameObject>("Game/AngelAndGhostIcon/Angel").GetComponent<SpriteRenderer>().sprite;
        AngelFrameSprite = Resources.Load<GameObject>("Game/AngelAndGhostIcon/AngelFrame").GetComponent<SpriteRenderer>().sprite;
        GhostSprite = Resources.Load<GameObject>("Game/AngelAndGhostIcon/Ghost").GetComponent<SpriteRenderer>().sprite;
        GhostFrameSprite = Resources.Load<GameObject>("Game/AngelAndGhostIcon/GhostFrame").GetComponent<SpriteRenderer>().sprite;
        AngelKill = Resources.Load<GameObject>("Game/AngelAndGhostIcon/AngelKill").GetComponent<SpriteRenderer>().sprite;
        GhostKill = Resources.Load<GameObject>("Game/AngelAndGhostIcon/GhostKill").GetComponent<SpriteRenderer>().sprite;

        // loadUI and LoadKillDesAndSprite run only after voiceChat is assigned, so a throw on any
        // earlier sprite line also leaves every field they set unassigned.
        voiceChat = Resources.Load<GameObject>("Game/VoiceChat/VoiceChat");
        // Called last from loadResouce; it has no other caller here, so the fields it sets are
        // only filled through loadResouce.
        loadUI();
        LoadKillDesAndSprite();
    }

    /// <summary>
    /// Loads the UI.
    /// </summary>
    static void loadUI()
    {
        // loadUI is private and runs only from loadResouce, after the map, settlement and particle
        // fields are set. Every sprite line in it throws if its prefab or that prefab's
        // SpriteRenderer is missing, which ends loading before the kill dictionary is built.
        AllotCountTimeNum3 = Resources.Load<GameObject>("Game/AllotNum/Num3").GetComponent<SpriteRenderer>().sprite;
        AllotCountTimeNum2 = Resources.Load<GameObject>("Game/AllotNum/Num2").GetComponent<SpriteRenderer>().sprite;
        AllotCountTimeNum1 = Resources.Load<GameObject>("Game/AllotNum/Num1").GetComponent<SpriteRenderer>().sprite;
        TeammateInfoPlayerBG = Resources.Load<GameObject>("Game/TeammateInfoPlayerBG");
        TeammateInfoPlayerBGRival = Resources.Load<GameObject>("Game/TeammateInfoPlayerBGRival");
        SinglemateInfoPlayerBGRival = Resources.Load<GameObject>("Game/SinglemateInfoPlayerBGRival");
        greenHealthBar = Resources.Load<GameObject>("Game/greenHealthbar").GetComponent<SpriteRenderer>().sprite;

        unFlash = Resources.Load<GameObject>("Game/Prop/UnFlash").GetComponent<SpriteRenderer>().sprite;
        Flash = Resources.Load<GameObject>("Game/Prop/Flash").GetComponent<SpriteRenderer>().sprite;

        // yellowHealthBar is assigned apart from greenHealthBar, but both only need to be set
        // before loadResouce returns.
        yellowHealthBar = Resources.Load<GameObject>("Game/yellowHealthbar").GetComponent<SpriteRenderer>().sprite;
        eatFlash = Resources.Load<GameObject>("Game/EatFlash").GetComponent<SpriteRenderer>().sprite;
        // Loads the same EatFlash prefab as the line above. Reading .gameObject on a GameObject
        // returns that same object, so eatFlashGO holds the prefab asset itself, while eatFlash
        // holds only its sprite.
        eatFlashGO = Resources.Load<GameObject>("Game/EatFlash").gameObject;
        UneatFlash = Resources.Load<GameObject>("Game/UnEatFlash").GetComponent<SpriteRenderer>().sprite;

        yellow_Light = Resources.Load<GameObject>("Game/Prop/Light_yellow").GetComponent<SpriteRenderer>().sprite;
        purple_Light = Resources.Load<GameObject>("Game/Prop/purple_Light").GetComponent<SpriteRenderer>().sprite;

        // Day and night sprites come from the Survival folder, the same folder tree that
        // LoadKillDesAndSprite reads.
        dayEffect = Resources.Load<GameObject>("Game/Survival/Day").GetComponent<SpriteRenderer>().sprite;
        nightEffect = Resources.Load<GameObject>("Game/Survival/Night").GetComponent<SpriteRenderer>().sprite;

        guidanceStartSprite = Resources.Load<GameObject>("Game/Guidance/GuidanceStart").GetComponent<SpriteRenderer>().sprite;

        // The three signal icons are separate prefabs, so callers pick one by reference rather
        // than by tinting a single sprite.
        wifiRed = Resources.Load<GameObject>("Game/wifired").GetComponent<SpriteRenderer>().sprite;
        wifiYellow = Resources.Load<GameObject>("Game/wifiyellow").GetComponent<SpriteRenderer>().sprite;
        wifiGreen = Resources.Load<GameObject>("Game/wifigreen").GetComponent<SpriteRenderer>().sprite;

        safeExp = Resources.Load<GameObject>("Game/Hunt/SafeExp").GetComponent<SpriteRenderer>().sprite;
        unSafeExp = Resources.Load<GameObject>("Game/Hunt/UnSafeExp").GetComponent<SpriteRenderer>().sprite;

        killDialogeBg0 = Resources.Load<GameObject>("Game/KillDialogeHeadFrame0").GetComponent<SpriteRenderer>().sprite;
        killDialogeBg1 = Resources.Load<GameObject>("Game/KillDialogeHeadFrame1").GetComponent<SpriteRenderer>().sprite;

        huntModeGhostTime = Resources.Load<GameObject>("Game/Hunt/GhostTime").GetComponent<SpriteRenderer>().sprite;

        huntModeLamsterHpSlider = Resources.Load<GameObject>("Game/Hunt/Blood").GetComponent<SpriteRenderer>().sprite;

        GhostImage = Resources.Load<GameObject>("Game/Hunt/GhostImage").GetComponent<SpriteRenderer>().sprite;

        AngelImage = Resources.Load<GameObject>("Game/Hunt/AngelImage").GetComponent<SpriteRenderer>().sprite;

        allSpriteMicrophone = Resources.Load<GameObject>("Game/Hunt/allSpriteMicrophone").GetComponent<SpriteRenderer>().sprite;
        allFrameSpriteMicrophone = Resources.Load<GameObject>("Game/Hunt/allFrameSpriteMicrophone").GetComponent<SpriteRenderer>().sprite;

    }

    /// <summary>
    /// Builds a name-to-sprite lookup from every SpriteRenderer that Resources.LoadAll finds under
    /// the KillDesSprite path. An empty or missing folder gives an empty dictionary rather than an
    /// error. Because the dictionary is recreated first, calling this again replaces the old
    /// contents instead of adding to them.
    /// </summary>
    static void LoadKillDesAndSprite()
    {
        string path = "Game/Survival/KillDesSprite";
        killDesAndSprite = new Dictionary<string, Sprite>();

        // LoadAll<SpriteRenderer> returns the SpriteRenderer components found on the prefabs at
        // that path, so prefabs without one are left out of the dictionary.
        List<SpriteRenderer> killDes = new List<SpriteRenderer>(Resources.LoadAll<SpriteRenderer>(path));

        foreach (SpriteRenderer k in killDes)
        {
            // The key is the component's name, which is its GameObject's name. For example, a
            // prefab named "A" whose renderer shows sprite S gives killDesAndSprite["A"] == S. Add
            // throws on a repeated name, which aborts the loop and leaves the dictionary partly
            // filled.
            killDesAndSprite.Add(k.name, k.sprite);
        }


    }
    /// <summary>
    /// 单独加载地图物品
    /// </summary>
    /// <returns>The map item resouces.</returns>
    public static GameObject LoadMapItemResouces(string itemName)
    {

        // Prefixes "Map/" to itemName. For example, "Power" resolves to the same path that
        // loadResouce uses for powerGo. A null itemName concatenates as empty, giving the path
        // "Map/". A missing prefab returns null to the caller, and no static field changes.
        return Resources.Load<GameObject>("Map/"+itemName);
    }
}

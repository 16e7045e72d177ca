// The host's scene and prefab tables: scenes and prefabs are Unity assets, not code, so the host builds each scene
// that the scripts load (the root objects with the game's scripts and the named objects that the scripts look up) and
// registers, for each prefab path, the script its root carries. Children and components that the scripts look up on
// these objects are built on lookup (the prefab rule of the engine stand-in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

// the joystick's inspector-wired events (persistent listeners, kept by Instantiate in Unity): ETCJoystick → JoyStickScript
public class JoyStickEvents : MonoBehaviour
{
    void Awake()
    {
        ETCJoystick etc = GetComponent<ETCJoystick>();
        JoyStickScript joy = GetComponent<JoyStickScript>();
        etc.onMoveStart.AddListener(joy.onMoveStart);
        etc.onMove.AddListener(joy.onMove);
        etc.onMoveEnd.AddListener(joy.onMoveEnd);
    }
}

public static class Scenes
{
    // window UITypes whose script is not named after the UIType
    static readonly Dictionary<UIType, Type> windowScripts = new Dictionary<UIType, Type>
    {
        { UIType.GradeAward, typeof(GraderAward) },
        { UIType.IOSDownLoadHelp, typeof(IOSDownHelp) },
        { UIType.AndroidDownloadNewVersion, typeof(AndroidDownload) },
        { UIType.ShowAdsAgain, typeof(WatchAdsAgainPannel) },
        { UIType.ShareGradeFirst, typeof(ShareGrade) },
        { UIType.ShareGradeSecend, typeof(ShareGrade) },
        { UIType.ShareGradeThird, typeof(ShareGrade) },
        { UIType.ReConnecgtTips, typeof(ReConnectTips) },
    };

    // the game-server stand-ins on loopback: the match server, and the HTTP server unless PEEKABOO_SERVER names one
    public static void StartServers()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PEEKABOO_SERVER")))
        {
            MatchServer.Start();
            GameServer.PhotonAddress = MatchServer.Address;
            Environment.SetEnvironmentVariable("PEEKABOO_PHOTON", MatchServer.Address);
            Environment.SetEnvironmentVariable("PEEKABOO_SERVER", GameServer.Start());
            // a second host joins these servers with PEEKABOO_SERVER and PEEKABOO_PHOTON set to these
            Console.WriteLine("server: " + Environment.GetEnvironmentVariable("PEEKABOO_SERVER"));
            Console.WriteLine("photon: " + MatchServer.Address);
        }
    }

    // the map files ship with the game: installed into the device's MapDic folder, where MapUtils reads them
    static void InstallMaps()
    {
        string maps = Path.Combine("data", "maps");
        for (string dir = Directory.GetCurrentDirectory(); dir != null; dir = Path.GetDirectoryName(dir))
            if (Directory.Exists(Path.Combine(dir, maps))) { maps = Path.Combine(dir, maps); break; }
        if (!Directory.Exists(maps)) return;
        Directory.CreateDirectory(GameDataBase.MapPath());
        foreach (string f in Directory.GetFiles(maps, "*.json"))
            File.Copy(f, Path.Combine(GameDataBase.MapPath(), Path.GetFileName(f)), true);
    }

    public static void Register()
    {
        StartServers();
        InstallMaps();
        StubEngine.SceneBuilder = Build;
        Type[] game = typeof(GamePlayData).Assembly.GetTypes();
        foreach (KeyValuePair<UIType, string> w in UIResourceDefines.windowPrefabPathDic)
        {
            Type script;
            if (!windowScripts.TryGetValue(w.Key, out script))
            {
                string last = w.Value.Substring(w.Value.LastIndexOf('/') + 1);
                script = game.FirstOrDefault(t => t.Name == w.Key.ToString() && typeof(Component).IsAssignableFrom(t))
                      ?? game.FirstOrDefault(t => t.Name == last && typeof(Component).IsAssignableFrom(t));
            }
            if (script == null && w.Key.ToString().StartsWith("Guidancedialog")) script = typeof(Guidancedialog);
            if (script != null) StubEngine.Prefabs[UIResourceDefines.GetUIPrefabPath(w.Key)] = script;
        }
        // MainInterface hides the KTPlay button's parent when KTPlay is off
        // and carries the player's card and the coin and diamond counters
        StubEngine.PrefabBuilders["UIInterface/MainInterface/MainInterface"] = go =>
        {
            Child(Child(go, "KTPlay"), "Button-KTPlay");
            Child(go, "PlayerInfo", typeof(PlayerInfoShow));
            Child(go, "AssetCoin", typeof(AssetCoin));
            Child(go, "AssetDiamond", typeof(AssetDiamond));
            Child(go, "BuyBoxTips", typeof(BuyBoxTips)); // the "box bought" toast (BuyBoxTips.instance, shown by ShopItem)
            // the selected role's 3 skill slots: a lock and the skill's icon
            GameObject slots = Child(go, "InMainRoleSkillSplot");
            for (int i = 1; i <= 3; i++)
            {
                GameObject slot = Child(slots, "SkillSplot" + i, typeof(UnityEngine.UI.Image));
                Child(slot, "Image_Lock", typeof(UnityEngine.UI.Image));
                Child(slot, "Image_Skill", typeof(UnityEngine.UI.Image));
            }
            slots.AddComponent<InMainRoleSkillSplot>();
        };
        StubEngine.Prefabs["Game/VoiceChat/VoiceChat"] = typeof(VoiceChat);
        StubEngine.Prefabs["UIInterface/Tip/DoMoveTips"] = typeof(DoMoveTips);
        StubEngine.Prefabs["UIInterface/Settlement/FireWorkPrafab/FireWork"] = typeof(DestroyObj);
        // the settlement podium's layout, set on the prefab: 4 slots (4th, 3rd, 2nd, 1st; the 1st stands highest), the team
        // podium's middle and spacings, the firework slots and the waits
        StubEngine.PrefabBuilders[UIResourceDefines.GetUIPrefabPath(UIType.Settlement)] = go =>
        {
            Settlement s = go.GetComponent<Settlement>();
            s.startPosition = new List<Vector3> { new Vector3(-450, -900, 0), new Vector3(450, -900, 0), new Vector3(-220, -900, 0), new Vector3(0, -900, 0) };
            s.endPosition = new List<Vector3> { new Vector3(-450, 0, 0), new Vector3(450, 60, 0), new Vector3(-220, 90, 0), new Vector3(0, 150, 0) };
            s.teamMiddlePositionStart_Win = new Vector3(0, -900, 0);
            s.teamMiddlePositionEnd_Win = new Vector3(0, 60, 0);
            s.teamSpacing_Win_Two = new Vector3(160, 0, 0);
            s.teamSpacing_Win_Three = new Vector3(300, 0, 0);
            s.waitTimeForCreateFireWork = new[] { 0.6f, 1f, 1.2f, 1.4f };
            s.waitForEndTime = 2f;
            s.fireWorkAudioLenth = 3;
            GameObject fireWorks = Child(go, "FireWorkParent");
            for (int i = 0; i < 3; i++) Child(fireWorks, "FireWorkPos" + i);
        };
        // the result rows (single, team, hunt) carry 3 skill slots, each with its lock and its icon; the hunt table has the self row
        foreach (string row in new[] { "PlayerRankInfoItem", "PlayerRankInfoItemTeam", "PlayerRankInfoItemHunt" })
        {
            StubEngine.Prefabs["UIInterface/Settlement/" + row] = typeof(PlayerRankInfoItem);
            StubEngine.PrefabBuilders["UIInterface/Settlement/" + row] = SkillSlots;
        }
        StubEngine.PrefabBuilders["UIInterface/Settlement/SettleResultPanel"] = go =>
            SkillSlots(Child(Child(go, "HuntMode"), "PlayerRankInfoItemHunt_Self", typeof(PlayerRankInfoItem)));
        // the ladder grade badges: a tiered grade has its stars (each a lit star with its shine, both tweened) and its 5 tier
        // numerals; the legend badge builds its parts on lookup
        foreach (string[] grade in new[] { new[] { "bronze", "3" }, new[] { "silver", "4" }, new[] { "gold", "5" }, new[] { "platina", "5" }, new[] { "diamond", "5" }, new[] { "legend", "0" } })
        {
            int starNum = int.Parse(grade[1]);
            StubEngine.Prefabs["UIInterface/Ladder/" + grade[0]] = typeof(LadderItem);
            StubEngine.PrefabBuilders["UIInterface/Ladder/" + grade[0]] = go =>
            {
                if (starNum == 0) return;
                GameObject stars = Child(go, "StarParent");
                for (int i = 0; i < starNum; i++)
                {
                    GameObject lit = Child(Child(stars, "Star" + i, typeof(UnityEngine.UI.Image)), "StarOn", typeof(UnityEngine.UI.Image), typeof(DG.Tweening.DOTweenAnimation));
                    lit.GetComponent<DG.Tweening.DOTweenAnimation>().autoPlay = false;
                    Child(lit, "Shine", typeof(UnityEngine.UI.Image), typeof(DG.Tweening.DOTweenAnimation)).GetComponent<DG.Tweening.DOTweenAnimation>().autoPlay = false;
                }
                GameObject tiers = Child(go, "Image_RankNameNum");
                for (int i = 1; i <= 5; i++) Child(tiers, "Num" + i, typeof(UnityEngine.UI.Image));
            };
        }
        // a podium puppet: the role with its two jump tweens (1st, 2nd/3rd), the king's glow and its two rows of stars
        StubEngine.Prefabs["UIInterface/Settlement/SettlementRole"] = typeof(SettlementRole);
        StubEngine.PrefabBuilders["UIInterface/Settlement/SettlementRole"] = go =>
        {
            GameObject role = Child(go, "Player_Self", typeof(Spine.Unity.SkeletonAnimation), typeof(DG.Tweening.DOTweenAnimation), typeof(DG.Tweening.DOTweenAnimation));
            foreach (DG.Tweening.DOTweenAnimation jump in role.GetComponents<DG.Tweening.DOTweenAnimation>()) { jump.autoPlay = false; jump.duration = 0.3f; }
            SettlementRole sr = go.GetComponent<SettlementRole>();
            sr.firstScale = 2; sr.secondAndThirdScale = 1; sr.forthScale = 1;
            sr.doMovePlayDuration = 1f; sr.doFadeDuration = 0.5f;
            GameObject glow = Child(go, "Image_flighingParent");
            Child(glow, "Image_flighing", typeof(UnityEngine.UI.Image), typeof(DG.Tweening.DOTweenAnimation)).GetComponent<DG.Tweening.DOTweenAnimation>().autoPlay = false;
            Child(go, "Image_Reward_First_Second_Third", typeof(UnityEngine.UI.Image), typeof(DG.Tweening.DOTweenAnimation)).GetComponent<DG.Tweening.DOTweenAnimation>().autoPlay = false;
            GameObject stars = Child(go, "Image_Star");
            for (int row = 0; row < 2; row++)
            {
                GameObject r = Child(stars, "Stars" + row);
                for (int i = 0; i < 3; i++) Child(r, "Star" + i, typeof(UnityEngine.UI.Image));
            }
        };
        StubEngine.Prefabs["Common/LoadingOnce"] = typeof(LoadingOnce);
        StubEngine.PrefabBuilders["Common/LoadingOnce"] = go =>
        {
            Child(go, "DBManager");
            Child(go, "AllRoles");
            Child(go, "NetworkScript", typeof(PhotonNetworkManagerPunBehaviour));
            Child(go, "GameUtility", typeof(GameUtility));
            Child(go, "AudioManager", typeof(AudioManager));
        };
        StubEngine.Prefabs["Common/NetworkScript"] = typeof(PhotonNetworkManagerPunBehaviour);
        // a downed team player's tombstone (own team / other team), a trigger that teammates touch to revive
        foreach (string stone in new[] { "Map/DeadWaitForResume", "Map/DeadWaitForResumeOpposite" })
        {
            StubEngine.Prefabs[stone] = typeof(DeadWaitForResume);
            StubEngine.PrefabBuilders[stone] = go =>
            {
                go.tag = "deathTombstone";
                go.AddComponent<BoxCollider2D>().isTrigger = true;
                Child(go, "Stone", typeof(DG.Tweening.DOTweenAnimation));
            };
        }
        // the traps a player lays (banana, bomb, cobweb): a trigger that sets them off for whoever steps on them (ManualProp),
        // their type and layer from the instantiation data (PropPhotonViewObserver)
        foreach (string trap in new[] { "Game/Prop/banana", "Game/Prop/Bomb", "Game/Prop/Cobweb" })
        {
            StubEngine.Prefabs[trap] = typeof(ManualProp);
            StubEngine.PrefabBuilders[trap] = go =>
            {
                go.AddComponent<PropPhotonViewObserver>();
                go.AddComponent<BoxCollider2D>().isTrigger = true;
            };
        }
        // the team lightning counter's icons on the HUD, lit and unlit (LoadResourceUtils.Flash / unFlash take their sprites)
        foreach (string icon in new[] { "Game/Prop/Flash", "Game/Prop/UnFlash" })
        {
            string name = icon.Substring(icon.LastIndexOf('/') + 1);
            StubEngine.PrefabBuilders[icon] = go => go.AddComponent<SpriteRenderer>().sprite = Sprite.Create(new Texture2D(4, 4) { name = name }, new Rect(0, 0, 4, 4), new Vector2(2, 2));
        }
        // a team lightning's renewal countdown: its two digit images (tens, units) under Num (Lightn.TurnNumnerToImage)
        StubEngine.PrefabBuilders["Game/Prop/Lightn"] = go =>
        {
            GameObject num = Child(Child(go, "CoutTimeCanvas"), "Num");
            for (int i = 0; i < 2; i++) Child(num, "Digit" + i, typeof(UnityEngine.UI.Image));
        };
        StubEngine.Prefabs["Game/GameUI"] = typeof(GameUIManager);
        StubEngine.Prefabs["Game/GameUITeam"] = typeof(GameUIManager);
        StubEngine.Prefabs["Game/GameUIHunt"] = typeof(GameUIManager);
        foreach (string hudPath in new[] { "Game/GameUI", "Game/GameUITeam", "Game/GameUIHunt" })
        {
            string ui = hudPath;
            StubEngine.PrefabBuilders[ui] = go =>
            {
                go.AddComponent<Canvas>();
                Child(go, "StaticJoyStick");
                Child(go, "JoyStick", typeof(ETCJoystick), typeof(JoyStickScript), typeof(JoyStickEvents));
                // the HUD parts the prefab wires into GameUIManager's fields
                GameUIManager hud = go.GetComponent<GameUIManager>();
                hud.teammateInfoSelf = Child(go, "TeammateInfoSelf", typeof(TeammateInfoSelf)).GetComponent<TeammateInfoSelf>();
                hud.teammateInfoRival = Child(go, "TeammateInfoRival", typeof(TeammateInfoRival)).GetComponent<TeammateInfoRival>();
                // each side's lightning counter: its icons in front of its "effect" (TeammateInfo*: GetChild(i), FindChild("effect"))
                foreach (Component info in new Component[] { hud.teammateInfoSelf, hud.teammateInfoRival })
                {
                    GameObject flash = Child(info.gameObject, "Flash");
                    for (int i = 1; i <= 5; i++) Child(flash, "Flash" + i, typeof(UnityEngine.UI.Image));
                    Child(flash, "effect", typeof(DG.Tweening.DOTweenAnimation));
                }
                hud.currentProp = Child(go, "CurrentProp", typeof(UnityEngine.UI.Image), typeof(CurrentProp)).GetComponent<CurrentProp>();
                hud.m_blood = Child(go, "Blood", typeof(UnityEngine.UI.Image)).GetComponent<UnityEngine.UI.Image>();
                hud.speedUp = Child(go, "SpeedUpBtn", typeof(UnityEngine.UI.Image), typeof(SpeedUp)).GetComponent<SpeedUp>();
                hud.mapName = Child(go, "MapName", typeof(MapName)).GetComponent<MapName>();
                Child(go, "CountTime", typeof(GameAllotCountTime));
                // push-to-talk with its "you are speaking (n)" banner, its speaking lines (each with its lit line) and the 4
                // "who is speaking" tips
                GameObject voice = Child(go, "VoiceChatControl");
                Child(Child(voice, "Image_SelfSpeak"), "Text_SpeakCountDown_MiddleDown", typeof(UnityEngine.UI.Text));
                GameObject lines = Child(voice, "Image_SpeakingLinesParent");
                for (int i = 0; i < 5; i++) Child(Child(lines, "Line" + i, typeof(UnityEngine.UI.Image)), "Lit", typeof(UnityEngine.UI.Image));
                GameObject speakers = Child(voice, "ListSpeakerMessage");
                for (int i = 0; i < 4; i++) Child(speakers, "VoiceChatTipsItem" + i, typeof(VoiceChatTipsItem));
                voice.AddComponent<VoiceChatControl>();
                // after VoiceChatControl: the hunt panel's rank items read VoiceChatControl.instance when they wake
                if (ui == "Game/GameUIHunt")
                {
                    // the identity tips set in the inspector: self a ghost, self an angel, another a ghost, day came
                    Child(go, "HuntGameModePanel", typeof(HuntGameModePanel)).GetComponent<HuntGameModePanel>().identifyTipsList =
                        new List<string> { "你变成恶魔了,快去抓人!", "你变成天使了,快去抓恶魔!", "恶魔出现了,快逃跑!", "白天到了" };
                }
                // after the hunt panel: the banners fly to its ghost and angel counters
                hud.gameHintBanner = Child(go, "GameHintBanner", typeof(GameHintBanner)).GetComponent<GameHintBanner>();
                hud.changeHintbanner = Child(go, "ChangeFactionHintBanner", typeof(ChangeFactionHintBanner)).GetComponent<ChangeFactionHintBanner>();
                hud.changeHintbanner_Angle = Child(go, "ChangeFactionHintBanner_Angle", typeof(ChangeFactionHintBanner)).GetComponent<ChangeFactionHintBanner>();
            };
        }
        // the iOS update help's slides, set on the prefab
        StubEngine.PrefabBuilders[UIResourceDefines.GetUIPrefabPath(UIType.IOSDownLoadHelp)] = go =>
            go.GetComponent<IOSDownHelp>().images = new List<Sprite> { Resources.Load<Sprite>("IOSDownHelp/Step1"), Resources.Load<Sprite>("IOSDownHelp/Step2") };
        // the role screen's 7 band tabs (all roles, 1-6, 7-12, 13-18, 19-24, special, 25-30) and its two tab templates
        StubEngine.PrefabBuilders[UIResourceDefines.GetUIPrefabPath(UIType.Role)] = go =>
        {
            GameObject bands = Child(go, "LevelClassificationToggleParents");
            UnityEngine.UI.ToggleGroup bandGroup = bands.AddComponent<UnityEngine.UI.ToggleGroup>();
            foreach (string band in new[] { "AllRole", "Level1", "Level7", "Level13", "Level19", "Special", "Level25" })
                RoleTab(bands, "Toggle_" + band).GetComponent<UnityEngine.UI.Toggle>().group = bandGroup;
            RoleTab(go, "RoleTogglePrefab").SetActive(false);
            RoleTab(go, "RoleTogglePrefab_AllRole").SetActive(false);
            Stars(Child(go, "RoleInfoShow", typeof(RoleInfoShow)), typeof(UnityEngine.UI.Image));
        };
        // the own profile carries the name widget (nickname, level, exp) and its two tabs (PlayerSelfToggle: own info, grade), one group
        StubEngine.PrefabBuilders[UIResourceDefines.GetUIPrefabPath(UIType.PlayerSelfInfo)] = go =>
        {
            Child(go, "PlayerInfo", typeof(PlayerInfoShow));
            GameObject tabs = Child(go, "PlayerSelfToggles");
            UnityEngine.UI.ToggleGroup group = tabs.AddComponent<UnityEngine.UI.ToggleGroup>();
            foreach (PlayerSelfInfoType type in new[] { PlayerSelfInfoType.SelfInfo, PlayerSelfInfoType.Grade })
            {
                GameObject tab = Child(tabs, "Toggle-" + type, typeof(UnityEngine.UI.Toggle));
                tab.GetComponent<UnityEngine.UI.Toggle>().isOn = type == PlayerSelfInfoType.SelfInfo;
                tab.GetComponent<UnityEngine.UI.Toggle>().group = group;
                Child(tab, "SelectedImage", typeof(UnityEngine.UI.Image)).SetActive(type == PlayerSelfInfoType.SelfInfo);
                Child(tab, "UnSelectedImage", typeof(UnityEngine.UI.Image)).SetActive(type != PlayerSelfInfoType.SelfInfo);
                tab.AddComponent<PlayerSelfToggle>().currentType = type;
            }
        };
        // the help pages: one picture each, captioned by the inspector list stringList
        StubEngine.ResourceFolders["UIInterface/Help/HelpSprite"] = new[] { "Help1", "Help2", "Help3" };
        StubEngine.PrefabBuilders[UIResourceDefines.GetUIPrefabPath(UIType.Help)] = go => go.GetComponent<Help>().stringList = new List<string>
        {
            "个人模式：天黑后躲好，别被鬼抓到，坚持到最后。",
            "组队模式：和队友一起躲藏，存活人数多的一方获胜。",
            "狩猎模式：变成鬼去抓天使，或者躲开猎人的追捕。"
        };
        // a role card's 3 level stars
        StubEngine.PrefabBuilders["UIInterface/Role/RoleItem"] = go => Stars(go, typeof(SpriteRenderer));
        // a skill of the skill book: its 3 unlock roles, each with its 3 level stars
        StubEngine.PrefabBuilders["UIInterface/RoleSkill/RoleSkillItem"] = go =>
        {
            for (int i = 1; i <= 3; i++)
            {
                GameObject role = Child(go, "Image_UnLockRole" + i);
                Stars(role, typeof(UnityEngine.UI.Image), "StarParent");
                role.AddComponent<RoleSkillUnlockRole>();
            }
        };
        // a skill of the equip-skill list: a toggle with its frame
        StubEngine.Prefabs["UIInterface/RoleSkill/EquipSkillItem"] = typeof(EquipSkillItem);
        StubEngine.PrefabBuilders["UIInterface/RoleSkill/EquipSkillItem"] = go =>
        {
            go.AddComponent<UnityEngine.UI.Toggle>();
            go.AddComponent<UnityEngine.UI.Image>();
        };
        // the role level-up result: stars, one particle per level, each attribute's now / next value and arrow
        StubEngine.PrefabBuilders[UIResourceDefines.GetUIPrefabPath(UIType.RoleLevelUp)] = go =>
        {
            Stars(go, typeof(DG.Tweening.DOTweenAnimation));
            GameObject particles = Child(go, "levelUpParticle");
            for (int i = 1; i <= 3; i++) Child(particles, "Particle" + i, typeof(ParticleSystem));
            foreach (string a in new[] { "Hp", "Energy", "Endurance", "Box", "Face" })
            {
                GameObject attribute = Child(go, a);
                Child(attribute, "Text_Now", typeof(UnityEngine.UI.Text));
                Child(attribute, "Text_Next", typeof(UnityEngine.UI.Text));
                Child(attribute, "Image_Arrow", typeof(UnityEngine.UI.Image));
            }
        };
        // the role attribute viewer: stars and each attribute's value
        StubEngine.PrefabBuilders[UIResourceDefines.GetUIPrefabPath(UIType.RoleSkillInfoShow)] = go =>
        {
            Stars(go, typeof(UnityEngine.UI.Image));
            foreach (string a in new[] { "Hp", "Energy", "Endurance", "Box", "Face" })
                Child(Child(go, a), "Text_Value", typeof(UnityEngine.UI.Text));
        };
        // the shop's tabs, in the order Shop.Awake types them (Diamond, Coin, Prop, Box), one group
        StubEngine.PrefabBuilders[UIResourceDefines.GetUIPrefabPath(UIType.Shop)] = go =>
        {
            GameObject tabs = Child(go, "ShopItemTypePanel");
            UnityEngine.UI.ToggleGroup group = tabs.AddComponent<UnityEngine.UI.ToggleGroup>();
            foreach (string tab in new[] { "Toggle-Diamond", "Toggle-Coin", "Toggle-Prop", "Toggle-Box" })
                Child(tabs, tab, typeof(UnityEngine.UI.Toggle), typeof(ShopItemTypeToggle)).GetComponent<UnityEngine.UI.Toggle>().group = group;
        };
        StubEngine.Prefabs["UIInterface/Knapsack/knapsackItem"] = typeof(KnapsackItem);
        // the lucky wheel: a cell per row of the lottery table (picture, unselected mask, text) and three prize slots
        StubEngine.PrefabBuilders[UIResourceDefines.GetUIPrefabPath(UIType.Turnplate)] = go =>
        {
            GameObject cells = Child(go, "Content");
            for (int i = 1; i <= 12; i++)
            {
                GameObject cell = Child(cells, "Cell" + i);
                Child(cell, "details", typeof(UnityEngine.UI.Image));
                Child(cell, "UnSelect", typeof(UnityEngine.UI.Image));
                Child(cell, "detailsText", typeof(UnityEngine.UI.Text));
            }
            GameObject awards = Child(go, "Awards");
            for (int i = 1; i <= 3; i++) Child(Child(awards, "Award" + i), "Icon", typeof(UnityEngine.UI.Image));
        };
        // the knapsack's tabs, in the order Knapsack.Awake types them (All, Prop, Box, Rune), one group
        StubEngine.PrefabBuilders[UIResourceDefines.GetUIPrefabPath(UIType.Knapsack)] = go =>
        {
            GameObject tabs = Child(go, "KnapsackPropTypePanel");
            UnityEngine.UI.ToggleGroup group = tabs.AddComponent<UnityEngine.UI.ToggleGroup>();
            foreach (string tab in new[] { "Toggle-All", "Toggle-Prop", "Toggle-Box", "Toggle-Rune" })
                Child(tabs, tab, typeof(UnityEngine.UI.Toggle), typeof(KnapsackPropTypeToggle)).GetComponent<UnityEngine.UI.Toggle>().group = group;
        };
        // the lobby's background pictures (MainBG picks one; the hunt loading screen shows the same one)
        StubEngine.ResourceFolders["UIInterface/MainInterface/BG"] = new[] { "BG1", "BG2", "BG3" };
        // the lobby's matching window: the friend rooms' seats (the single room's list is wired on the prefab, the hunt room
        // reads the children of its seat parent)
        StubEngine.PrefabBuilders[UIResourceDefines.GetUIPrefabPath(UIType.Matching)] = go =>
        {
            GameObject singleRoom = Child(go, "Matching_IngNewRoom", typeof(UnityEngine.UI.Image), typeof(MatchingSingleRoom));
            GameObject seats = Child(singleRoom, "RoomItemParents");
            MatchingSingleRoom room = singleRoom.GetComponent<MatchingSingleRoom>();
            room.listRoomItem = new List<RoomItem>();
            for (int i = 0; i < 5; i++) room.listRoomItem.Add(Child(seats, "RoomItem" + i, typeof(RoomItem)).GetComponent<RoomItem>());
            GameObject huntSeats = Child(Child(go, "Matching_IngHuntRoom", typeof(UnityEngine.UI.Image), typeof(MatchingHuntRoom)), "RoomItemParents");
            for (int i = 0; i < 10; i++) Child(huntSeats, "RoomItem" + i, typeof(RoomItem));
        };
        // the matching window's waiting time: five digit images (m m : s s) under the third child of each clock
        StubEngine.PrefabBuilders[UIResourceDefines.GetUIPrefabPath(UIType.Matching_InGame)] = go =>
        {
            foreach (string clock in new[] { "Image-RealWaitingTime_New", "Image-RealWaitingTime_Team_New" })
            {
                GameObject c = Child(go, clock);
                Child(c, "Child0");
                Child(c, "Child1");
                GameObject digits = Child(c, "Digits");
                for (int i = 0; i < 5; i++) Child(digits, "Digit" + i, typeof(UnityEngine.UI.Image));
            }
        };
        StubEngine.ResourceFolders["UIInterface/Matching/MatchingNumber"] = Enumerable.Range(0, 11).Select(i => i.ToString()).ToArray();
        // the forgotten-password window's resend countdown digits 0-9
        StubEngine.ResourceFolders["UIInterface/RetrievePassword/Number"] = Enumerable.Range(0, 10).Select(i => i.ToString()).ToArray();
        StubEngine.ResourceFolders["Music"] = Enum.GetNames(typeof(SoundType)).Concat(Enum.GetNames(typeof(MusicType)))
            .Concat(new[] { "Sound_FireWork1", "Sound_FireWork2", "Sound_FireWork3" }).ToArray(); // the settlement's firework sounds, played by name
    }

    // a root object of the scene, built from the scene asset (the prefab rule applies)
    static GameObject Root(string name, params Type[] scripts)
    {
        GameObject go = new GameObject(name);
        StubEngine.MarkAsset(go);
        foreach (Type t in scripts) go.AddComponent(t);
        return go;
    }

    static GameObject Child(GameObject parent, string name, params Type[] scripts)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        StubEngine.MarkAsset(go);
        foreach (Type t in scripts) go.AddComponent(t);
        return go;
    }

    // a "RoleLevelStar" holder (or the named one) with the 3 level stars
    static void Stars(GameObject parent, Type star, string holder = "RoleLevelStar")
    {
        GameObject stars = Child(parent, holder);
        for (int i = 1; i <= 3; i++) Child(stars, "Star" + i, star);
    }

    // a RoleToggle tab: a Toggle with a selected and an unselected image, each with its label
    static GameObject RoleTab(GameObject parent, string name)
    {
        GameObject tab = Child(parent, name, typeof(UnityEngine.UI.Toggle));
        Child(Child(tab, "Image_Selected", typeof(UnityEngine.UI.Image)), "Text", typeof(UnityEngine.UI.Text));
        Child(Child(tab, "Image_UnSelected", typeof(UnityEngine.UI.Image)), "Text", typeof(UnityEngine.UI.Text));
        tab.AddComponent<RoleToggle>();
        return tab;
    }

    // a settlement row's skill slots: 3 framed slots, each with a lock (child 0) and an icon (child 1)
    static void SkillSlots(GameObject row)
    {
        GameObject slots = Child(row, "InSettlementRoleSkillSplot");
        for (int i = 0; i < 3; i++)
        {
            GameObject slot = Child(slots, "SkillSplot" + i, typeof(UnityEngine.UI.Image));
            Child(slot, "Lock", typeof(UnityEngine.UI.Image));
            Child(slot, "Icon", typeof(UnityEngine.UI.Image));
        }
    }

    static void Camera(string name, bool main = false)
    {
        GameObject go = Root(name, typeof(Camera));
        go.GetComponent<Camera>().orthographic = true;
        if (main) go.tag = "MainCamera";
    }

    static void Build(string scene)
    {
        switch (scene)
        {
            case "Splash":
                Camera("Main Camera", true);
                Root("AppInit", typeof(AppInit));
                Root("KTPlayInit", typeof(KTPlayInit));
                Child(Root("Canvas", typeof(Canvas)), "SplashScreen", typeof(SplashScreen), typeof(SplashManager));
                break;
            case "Loading":
                Camera("Main Camera", true);
                GameObject root = Root("UIRoot", typeof(Canvas), typeof(UIRoot));
                Child(root, "Loading", typeof(LoadingGame));
                Child(root, "LoadingSlider", typeof(LoadingSlider));
                break;
            case "UI":
                Camera("Main Camera", true);
                Camera("Role3DCamera");
                Root("MainBG", typeof(MainBG));
                GameObject ui = Root("UI", typeof(Canvas), typeof(UIAdaptation), typeof(UIMainController));
                Child(ui, "UICameraFront", typeof(Camera));
                Root("MessageReceiver", typeof(MessageReceiver)); // the native bridge's replies (SMS codes) come to it by name
                break;
            case "Game":
                Camera("Main Camera", true);
                Camera("FlashEffectCamera");
                Camera("FlashBlackCamera");
                Camera("UICamera_UI");
                Root("SpwanPool", typeof(PathologicalGames.SpawnPool));
                Root("FlashEffect", typeof(FlashEffect));
                Root("UI", typeof(Canvas), typeof(UIGameController));
                Root("GameManager", typeof(GameManager));
                Root("StartGameLoading", typeof(StartGameLoading));
                Root("NotifyManaget", typeof(NotifyManaget));
                // a player's prefab per role of the game's role table: the Player script, its network observer, its (dynamic) body
                // and its collider round the point the game takes as its map position (Player.getWorldPosition) at the root
                foreach (RoleInfo role in GamePlayData.GetInstance().AllRoleInfoDic.Values)
                {
                    StubEngine.Prefabs["Player/" + role.name] = typeof(Peekaboo.Player);
                    StubEngine.PrefabBuilders["Player/" + role.name] = go =>
                    {
                        go.tag = "Player";
                        go.AddComponent<PlayerPhotonViewObserver>();
                        go.AddComponent<Rigidbody2D>().gravityScale = 0f;
                        go.AddComponent<CircleCollider2D>().offset = new Vector2(0f, 0.71428573f);
                    };
                }
                break;
        }
    }
}

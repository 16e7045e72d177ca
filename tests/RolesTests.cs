/*
 * Drives the game client through scripted command lists and checks the text it prints, covering
 * lobby features for a freshly created guest. Each test makes a device with GameRun.NewDevice and
 * a player on it with NewPlayer. It may then change that player's data through GameServer, and
 * runs GameRun.Play again starting with GameRun.Relogin so the client loads the changed data.
 * Commands such as click, toggle, type, wait and show are built from the panel path prefixes.
 * Assertions search the combined output, sometimes only the part after the last dump of a node, so
 * an earlier dump cannot satisfy them.
 */
using System;
using System.Linq;
using Xunit;

// Lobby roles and skills, profile and nickname, announcements, rank, settings and help, invites.
public class RolesTests
{
    const string Main = "UI/UIRootFront/MainInterfacePanel/MainInterface/";
    const string Role = "UI/UIRootFront/RolePanel/Role/";
    const string Nick = "UI/UIRootFront/NickNamePanel/NickName/";
    const string Set = "UI/UIRootFront/SetPanel/Set/";
    const string Invite = "UI/UIRootFront/InviteInstallPanel/InviteInstall/InviteReplacement/";

    // a new guest with a unique nickname, in the lobby
    static string NewPlayer(string device)
    {
        // An 'r' followed by eight hex characters of a fresh GUID gives a nine-character nickname,
        // so each test gets its own account; RenameNeedsAValidNameAndACard builds its new name
        // from this by replacing the leading letter.
        string nick = "r" + Guid.NewGuid().ToString("N").Substring(0, 8);
        // The first session goes through GameRun.ToLobby and then dumps the role button, so the
        // account exists and the lobby was reached before any test relies on it.
        string shown = GameRun.Play(device, GameRun.Cmds(GameRun.ToLobby(nick), "show " + Main + "Button-Role"));
        Assert.Contains("Button-Role", shown);
        return nick;
    }

    /// <summary>
    /// Shared opening of the role panel; the one-second wait comes before any command that
    /// addresses the panel's children.
    /// </summary>
    static readonly string[] OpenRole = { "click " + Main + "Button-Role", "wait 1" };

    [Fact]
    public void RoleGalleryByBandAndState_SelectedRoleIsKept()
    {
        string device = GameRun.NewDevice();
        NewPlayer(device);
        // NewPlayer's session is over, so this one starts with a relogin. It filters by the level
        // tab, then by the all-roles tab and one of its state toggles, then selects the second
        // role card and closes the panel, dumping the lists between steps.
        string shown = GameRun.Play(device, GameRun.Cmds(GameRun.Relogin, OpenRole,
            "toggle " + Role + "LevelClassificationToggleParents/Toggle_Level7", "wait 1", "show " + Role + "ChooseRole",
            "toggle " + Role + "LevelClassificationToggleParents/Toggle_AllRole", "wait 1", "show " + Role + "LevelToggleParents_AllRole",
            "toggle " + Role + "LevelToggleParents_AllRole/RoleTogglePrefab_AllRole(Clone)#2", "wait 1", "show " + Role + "ChooseRole",
            "click " + Role + "ChooseRole/ChooseRolePanel/RoleItem(Clone)#2/Button-Role", "wait 1", "click " + Role + "Button-Close", "wait 2"));
        Assert.Contains("Text-Role \"兔子\"", shown);                   // the 7-12 band
        Assert.Contains("Text \"已拥有\"", shown);                      // the 4 state tabs of "all roles"
        Assert.Contains("Text \"未解锁\"", shown);
        Assert.Contains("HTTP /api/player/role/select -> 301", shown);
        // owned: the two roles of a new player
        string owned = shown.Substring(shown.LastIndexOf("ChooseRole\n", StringComparison.Ordinal));
        Assert.Contains("小黑", owned);
        Assert.Contains("小白", owned);
        // Only the text after the last ChooseRole dump is searched, so the earlier level-band
        // dump, which does list 兔子, cannot make this check fail.
        Assert.DoesNotContain("兔子", owned);
        // A second session checks that the selection made before closing the panel survived the
        // relogin: the info panel must name that role.
        shown = GameRun.Play(device, GameRun.Cmds(GameRun.Relogin, OpenRole, "show " + Role + "RoleInfoShow"));
        Assert.Contains("Text-RoleName \"小白\"", shown);
    }

    [Fact]
    public void RoleLevelsUpWithRunes_RolesAreBought_TooFewRunesOrCoinsAreRefused()
    {
        string device = GameRun.NewDevice();
        string nick = NewPlayer(device);
        Assert.True(GameServer.Give(nick, 111, 15));                    // runes A: 10 for level 1, 20 for level 2
        Assert.True(GameServer.SetLevel(nick, 8, 1));                   // 兔子 (200 diamonds) unlocks at 8
        Assert.True(GameServer.SetWallet(nick, 5000, 200));
        // Prefix of a role card; the caller appends the index that follows # in the dump.
        string card = Role + "ChooseRole/ChooseRolePanel/RoleItem(Clone)#";
        // Each purchase opens a success panel that is dumped and dismissed before the next card is
        // clicked; the same steps serve both purchases.
        string[] buy = { "click " + Role + "RoleInfoShow/Button-Buy", "wait 2", "show UI/UIRootFront/BuySuccessPanel",
            "click UI/UIRootFront/BuySuccessPanel/BuySuccess/Button-Sure", "wait 1" };
        // With 15 runes the first level-up costs 10, so the panel first shows 15/10 and then 5/20.
        // The second press, with 5 of 20 runes, is caught by the following 'show UI'. Card 3 is
        // then bought for coins, card 1 of the level-7 tab for diamonds, and card 4 of the level-1
        // tab is tried with the coins left.
        string shown = GameRun.Play(device, GameRun.Cmds(GameRun.Relogin, OpenRole, "show " + Role + "RoleInfoShow",
            "click " + Role + "RoleInfoShow/Button-LevelUp", "wait 7", "show UI/UIRootFront/RoleLevelUpPanel",
            "click UI/UIRootFront/RoleLevelUpPanel/RoleLevelUp/Button-Sure", "wait 1", "show " + Role + "RoleInfoShow",
            "click " + Role + "RoleInfoShow/Button-LevelUp", "wait 0.5", "show UI",
            "click " + card + "3/Button-Role", "wait 1", buy, "toggle " + Role + "LevelClassificationToggleParents/Toggle_Level7", "wait 1",
            "click " + card + "1/Button-Role", "wait 1", buy, "toggle " + Role + "LevelClassificationToggleParents/Toggle_Level1", "wait 1",
            "click " + card + "4/Button-Role", "wait 1", "show " + Role + "RoleInfoShow", "click " + Role + "RoleInfoShow/Button-Buy", "wait 0.5", "show UI"));
        Assert.Contains("Text-RuneNum \"15/10\"", shown);
        Assert.Contains("Text_Next \"66\"", shown);                     // face score at level 1
        Assert.Contains("Text-RuneNum \"5/20\"", shown);
        Assert.Contains("Star1", shown);
        Assert.Contains("Text-Tips \"符文不足\"", shown);
        // 大熊 for 3000 of the 5000 coins, 兔子 for the 200 diamonds; 狐狸's 5000 coins are more than the 2000 left
        Assert.Contains("BuySuccess\n    Image-Role\n    Text-RoleName \"大熊\"", shown);
        Assert.Contains("BuySuccess\n    Image-Role\n    Text-RoleName \"兔子\"", shown);
        Assert.Contains("Text-RoleName \"狐狸\"\n  Text-RoleDes \"开箱速度快。\"\n  Text-GetWay \"5000\"", shown);
        Assert.Contains("HTTP /api/player/role/buy -> 701", shown);
        // Only the output after the last '\nUI\n' header, dumped after the refused purchase, is
        // examined, so the earlier rune refusal cannot satisfy the coin checks.
        string refused = shown.Substring(shown.LastIndexOf("\nUI\n", StringComparison.Ordinal));
        Assert.Contains("Text-Tips \"金币不足\"", refused);
        Assert.Contains("Toggle-Coin [on]", refused);                   // sent to the shop's coin tab
        // The optional Button-Add groups let the asset widgets match with or without an add
        // button; 5000 − 3000 leaves 2000 coins and 200 − 200 leaves 0 diamonds.
        Assert.Matches("AssetCoin\\s+(Button-Add\\s+)?Text-Number \"2000\"\\s+AssetDiamond\\s+(Button-Add\\s+)?Text-Number \"0\"", refused);
        // the selected role's empty skill slot opens the skill choice; the skill book with a levelled role: all 12 skills
        // with their unlock roles
        shown = GameRun.Play(device, GameRun.Cmds(GameRun.Relogin, "click " + Main + "InMainRoleSkillSplot/SkillSplot1", "wait 1",
            "show UI/UIRootFront/EquipSkillPanel", "click UI/UIRootFront/EquipSkillPanel/EquipSkill/Button_Close", "wait 1",
            "click " + Main + "Button-Skill", "wait 1", "show UI/UIRootFront/RoleSkillPanel"));
        // The skill choice opened from the empty slot must list its unlocked-skills group directly
        // under EquipSkill.
        Assert.Contains("EquipSkill\n    UnLockSkillsLayOutGroup", shown);
        // Split yields one more piece than there are separators, so subtracting one counts
        // occurrences: 12 skill items here and 36 role-name texts below.
        Assert.Equal(12, shown.Split("RoleSkillItem(Clone)").Length - 1);
        Assert.Equal(36, shown.Split("Text_Rolename").Length - 1);
        Assert.DoesNotContain("Exception", shown);
    }

    [Fact]
    public void RenameNeedsAValidNameAndACard()
    {
        string device = GameRun.NewDevice();
        string nick = NewPlayer(device);
        // Opens the profile and its rename dialog; reused so that both sessions start from the
        // same place.
        string[] rename = { "click " + Main + "Button-Self", "wait 1", "click UI/UIRootFront/PlayerSelfInfoPanel/PlayerSelfInfo/Button-ChangeName", "wait 1" };
        // Swapping the leading 'r' for 'n' keeps the length and the GUID part, so the new name
        // stays unique and within the twelve characters the wrong-name tip mentions.
        string newNick = "n" + nick.Substring(1);
        // First a name containing '@' is rejected by the format tip. Then a valid name is refused
        // for want of a card, and the client moves to the shop's prop tab.
        string shown = GameRun.Play(device, GameRun.Cmds(GameRun.Relogin, rename,
            "type " + Nick + "InputField-NickName a@b", "click " + Nick + "Button-Sure", "wait 1", "show " + Nick,
            "type " + Nick + "InputField-NickName " + newNick, "click " + Nick + "Button-Sure", "wait 1", "show UI"));
        Assert.Contains("Text-WrongTips \"昵称为1-12位汉字、字母、数字或下划线\"", shown);
        Assert.Contains("Text-Tips \"改名卡不足\"", shown);
        Assert.Contains("Toggle-Prop [on]", shown);                     // sent to the shop's prop tab
        // Granting one of item 101 is the only change before the same rename is tried again in the
        // next session.
        Assert.True(GameServer.Give(nick, 101, 1));
        // Once the rename succeeds, the grade tab is switched on and the profile panel dumped.
        shown = GameRun.Play(device, GameRun.Cmds(GameRun.Relogin, rename,
            "type " + Nick + "InputField-NickName " + newNick, "click " + Nick + "Button-Sure", "wait 1", "show UI",
            "click UI/UIRootFront/PlayerSelfInfoPanel/PlayerSelfInfo/PlayerSelfToggles/Toggle-Grade", "wait 1", "show UI/UIRootFront/PlayerSelfInfoPanel"));
        Assert.Contains("Text-Tips \"修改成功\"", shown);
        Assert.Contains("Text-NickName \"" + newNick + "\"", shown);
        // the profile's grade tab replaces the own info
        string tabs = shown.Substring(shown.LastIndexOf("PlayerSelfInfoPanel\n", StringComparison.Ordinal));
        Assert.Contains("Toggle-Grade [on]", tabs);
        // The four spaces of indentation pin Grade and PlayerSelf to the same depth in the dump,
        // so a deeper node with either name does not count.
        Assert.Contains("\n    Grade\n", tabs);
        Assert.DoesNotContain("\n    PlayerSelf\n", tabs);
    }

    [Fact]
    public void AnnouncementsTabsAndRollingLine_RankList()
    {
        string device = GameRun.NewDevice();
        string nick = NewPlayer(device);
        // One session reads the rolling line, opens the first announcement tab and dumps that
        // panel, closes it, then opens and dumps the rank panel.
        string shown = GameRun.Play(device, GameRun.Cmds(GameRun.Relogin, "show " + Main + "RollAnnouncement",
            "click " + Main + "Button-Announcement", "wait 1", "click UI/UIRootFront/AnnouncementPanel/Announcement/Tabs/Button-Tab1",
            "show UI/UIRootFront/AnnouncementPanel", "click UI/UIRootFront/AnnouncementPanel/Announcement/Button-Close", "wait 1",
            "click " + Main + "Button-Rank", "wait 2", "show UI/UIRootFront/RankPanel"));
        Assert.Contains("Text-Announcement \"欢迎来到躲猫猫，文明游戏，快乐躲藏！\"", shown);
        Assert.Contains("Text \"更新公告\"", shown);
        Assert.Contains("Text-Title \"周末双倍经验\"", shown);
        // Only the label's prefix is checked, leaving the rank value itself open.
        Assert.Contains("Text-SelfRank \"我的排名：", shown);
    }

    [Fact]
    public void SettingsHelpPagesWrapAround_SwitchAccountGoesBackToLogin()
    {
        string device = GameRun.NewDevice();
        NewPlayer(device);
        string help = "UI/UIRootFront/HelpPanel/Help/";
        // Music is toggled off and the settings dumped; help is opened and stepped one page left;
        // switching account is followed by a 15-second wait before the final dump.
        string shown = GameRun.Play(device, GameRun.Cmds(GameRun.Relogin, "click " + Main + "Button-Set", "wait 1", "toggle " + Set + "Toggle-Music",
            "show " + Set, "click " + Set + "Button-Help", "wait 1", "show " + help + "Text_Rule", "click " + help + "Button_GoLeft",
            "show " + help + "Text_Rule", "click " + help + "Button-Close", "wait 1", "click " + Set + "Button-ChangeAccoument", "wait 15", "show UI"));
        Assert.Contains("Toggle-Music [off]", shown);
        Assert.Contains("Text-Version \"1.0.0\"", shown);
        Assert.Contains("Text_Rule \"个人模式", shown);
        Assert.Contains("Text_Rule \"狩猎模式", shown);               // left of the first page is the last
        Assert.Contains("LoginAutoPanel", shown);
    }

    [Fact]
    public void SingleModeRulesShowOnlyTheFirstTime()
    {
        string device = GameRun.NewDevice();
        NewPlayer(device);
        string shown = GameRun.Play(device, GameRun.Cmds(GameRun.Relogin, "click " + Main + "Button-Single", "wait 1", "show UI/UIRootFront"));
        Assert.Contains("Image_SingleMode", shown);
        // A new session on the same device presses the button again, checking that having seen the
        // rules once is remembered across logins.
        shown = GameRun.Play(device, GameRun.Cmds(GameRun.Relogin, "click " + Main + "Button-Single", "wait 2", "show UI/UIRootFront"));
        Assert.DoesNotContain("Image_SingleMode", shown);
        Assert.Contains("Matching_InGamePanel", shown);
    }

    [Fact]
    public void FinishedSeasonRewardIsShownOnceThenTheAnnouncements()
    {
        string device = GameRun.NewDevice();
        string nick = NewPlayer(device);
        Assert.True(GameServer.SetLevel(nick, 1, 9));
        Assert.True(GameServer.EndSeason(nick, 3, 2));                 // gold: 2000 coins, 30 diamonds, a silver box
        string grade = "UI/UIRootFront/GradeAwardPanel/GradeAward/";
        // The award panel is dumped and confirmed, then the announcements that follow are closed
        // and the asset counters dumped. After that the account is switched and a fresh login's UI
        // root is dumped last.
        string shown = GameRun.Play(device, GameRun.Cmds(GameRun.Relogin, "show " + grade, "click " + grade + "Button-Sure", "wait 2",
            "show UI/UIRootFront", "click UI/UIRootFront/AnnouncementPanel/Announcement/Button-Close", "wait 1", "show " + Main + "AssetCoin",
            "show " + Main + "AssetDiamond", "click " + Main + "Button-Set", "wait 1", "click " + Set + "Button-ChangeAccoument", "wait 15",
            "click UI/UIRootFront/LoginAutoPanel/LoginAuto/Button-Login", "wait 5", "show UI/UIRootFront"));
        Assert.Contains("AwardNum \"x2000\"", shown);
        Assert.Contains("AwardNum \"x30\"", shown);
        Assert.Contains("gold(Clone)", shown);                          // last season's badge
        Assert.Contains("bronze(Clone)", shown);                        // the new season's
        Assert.Contains("HTTP /api/player/info -> 500", shown);
        Assert.Contains("Text-Title \"躲猫猫新版本上线\"", shown);
        Assert.Contains("Text-Number \"4000\"", shown);
        Assert.Contains("Text-Number \"130\"\nUIRootFront\n  AnnouncementPanel", shown);   // next login: announcements only
        // Checked over the whole output, so no UI dump taken after the award is confirmed, on
        // either login, may list the award panel again.
        Assert.DoesNotContain("GradeAwardPanel", shown);
    }

    [Fact]
    public void InviterMustExistAndPhoneBeValid_NamedInviterPaysTheReward()
    {
        // A separate device logs in a second guest and stops at the nickname input; its
        // placeholder carries the number that forms that guest's login name, and this guest is the
        // inviter.
        string inviter = GameRun.Play(GameRun.NewDevice(), "wait 20", "click UI/UIRootFront/LoginPanel/Login/Button-LoginTourist", "wait 5",
            "show " + Nick + "InputField-NickName");
        // For a placeholder such as 玩家123 the captured digits give the login 'guest123'.
        string login = "guest" + System.Text.RegularExpressions.Regex.Match(inviter, "Placeholder \"玩家(\\d+)\"").Groups[1].Value;
        string device = GameRun.NewDevice();
        NewPlayer(device);
        // Three attempts in one session: an unknown name with the phone '123', the same name with
        // an 11-digit phone, then the inviter's login with that phone. Each attempt is followed by
        // the dump that the asserts below inspect.
        string shown = GameRun.Play(device, GameRun.Cmds(GameRun.Relogin, "click " + Main + "Button-FreeCoin", "wait 1",
            "click UI/UIRootFront/InviteInstallPanel/InviteInstall/Button-GetCoin_", "wait 1",
            "type " + Invite + "InputField-UserName nobody123", "type " + Invite + "InputField-Phone 123", "click " + Invite + "Button-ReGet",
            "wait 1", "show " + Invite + "Text-WrongTip", "type " + Invite + "InputField-Phone 13800138000", "click " + Invite + "Button-ReGet",
            "wait 1", "show " + Invite + "Text-WrongTip", "type " + Invite + "InputField-UserName " + login, "click " + Invite + "Button-ReGet",
            "wait 1", "show UI/UIRootFront/InviteInstallPanel"));
        Assert.Contains("Text-WrongTip \"请输入正确的手机号\"", shown);
        Assert.Contains("HTTP /api/invite/replacement -> 1101", shown);
        Assert.Contains("Text-WrongTip \"邀请人不存在\"", shown);
        Assert.Contains("HTTP /api/invite/replacement -> 1100", shown);
        Assert.Contains("Text-EndContent \"领取成功，获得500金币\"", shown);
        Assert.Contains("Text-GetNumber \"500\"", shown);
    }
}

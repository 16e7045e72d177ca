/*
 * Walks the host through its login windows against the game server: guest login with a nickname,
 * password login with its input checks, automatic login on the next start, lockout after wrong
 * passwords, sign-up, and binding a name to a guest. Every test runs the host with GameRun.Play
 * and searches the printed UI tree for tip texts and the lobby nickname. NewGuest is the shared
 * first step; it also reads back the guest's login name so that other tests can log in with it
 * from a second device.
 */
using System.Text.RegularExpressions;
using Xunit;

// The start-to-lobby path through the game's login windows and the game server stand-in.
public class LoginTests
{
    /// <summary>
    /// The trailing slashes let tests append control names.
    /// </summary>
    const string Login = "UI/UIRootFront/LoginPanel/Login/";
    const string Nick = "UI/UIRootFront/NickNamePanel/NickName/";

    // a new guest on a new device: picks a nickname and reaches the lobby; returns its login name
    static string NewGuest(string device, string nickname)
    {
        // The nickname window is printed before typing, so its placeholder text, which carries the
        // guest's number, is in the output.
        string shown = GameRun.Play(device, "wait 15", "click " + Login + "Button-LoginTourist", "wait 5", "show " + Nick,
            "type " + Nick + "InputField-NickName " + nickname, "click " + Nick + "Button-Sure", "wait 5", "show UI");
        Assert.Contains("Text-NickName \"" + nickname + "\"", shown);
        Assert.Contains("AssetCoin", shown);
        // The login name is "guest" plus the digits the regex captures from the placeholder, e.g.
        // 1234 gives guest1234. If nothing matches, the group is empty and the name is just
        // "guest".
        return "guest" + Regex.Match(shown, "Placeholder \"玩家(\\d+)\"").Groups[1].Value;
    }

    [Fact]
    public void GuestPicksNicknameThenLobbyShowsThePlayer()
    {
        NewGuest(GameRun.NewDevice(), "小明");
    }

    [Fact]
    public void LoginChecksNameAndPasswordThenTheServerAnswers()
    {
        string name = NewGuest(GameRun.NewDevice(), "小红");
        // On a second device: an empty login fails the name check, a name with no password fails
        // the password check, a wrong password gets the server's answer, and then the login name
        // typed as the password logs in. Each tip is printed between attempts.
        string shown = GameRun.Play(GameRun.NewDevice(), "wait 15", "click " + Login + "Button-Login", "show " + Login + "Text-WrongTips",
            "type " + Login + "InputField-UserName " + name, "click " + Login + "Button-Login", "show " + Login + "Text-WrongTips",
            "type " + Login + "InputField-UserPassword wrongpass1", "click " + Login + "Button-Login", "wait 3", "show " + Login + "Text-WrongTips",
            "type " + Login + "InputField-UserPassword " + name, "click " + Login + "Button-Login", "wait 5", "show UI");
        Assert.Contains("Text-WrongTips \"用户名为6-16位字母、数字或下划线\"", shown);
        Assert.Contains("Text-WrongTips \"密码为6-16位字母或数字\"", shown);
        Assert.Contains("密码错误", shown);
        Assert.Contains("Text-NickName \"小红\"", shown);
    }

    [Fact]
    public void NextStartLogsInAutomatically()
    {
        string device = GameRun.NewDevice();
        NewGuest(device, "小刚");
        // The first run left a login on the device, so this second run gets the automatic-login
        // window instead of the login form.
        string shown = GameRun.Play(device, "wait 15", "click UI/UIRootFront/LoginAutoPanel/LoginAuto/Button-Login", "wait 5", "show UI");
        Assert.Contains("Text-NickName \"小刚\"", shown);
    }

    [Fact]
    public void FiveWrongPasswordsLockTheAccount()
    {
        string name = NewGuest(GameRun.NewDevice(), "小强");
        // Fourteen slots: a wait, the name and the wrong password, then five click-and-wait pairs
        // at slots 3 to 12 (i=0 fills 3 and 4, i=4 fills 11 and 12), and a final show at 13. The
        // password is typed once and reused by every click.
        string[] commands = new string[14];
        commands[0] = "wait 15";
        commands[1] = "type " + Login + "InputField-UserName " + name;
        commands[2] = "type " + Login + "InputField-UserPassword wrongpass1";
        for (int i = 0; i < 5; i++) { commands[3 + 2 * i] = "click " + Login + "Button-Login"; commands[4 + 2 * i] = "wait 2"; }
        commands[13] = "show UI/UIRootFront";
        // After the fifth failed login, the front UI must contain the lockout text.
        Assert.Contains("解封时间", GameRun.Play(GameRun.NewDevice(), commands));
    }

    [Fact]
    public void SignUpChecksTheNameThenANewPlayerPicksANickname()
    {
        const string Sign = "UI/UIRootFront/SignUpPanel/SignUp/";
        // A two-letter name fails the length rule. Then a valid name with the same password signs
        // up and goes on to the nickname window.
        string shown = GameRun.Play(GameRun.NewDevice(), "wait 15", "click " + Login + "Button-SignUp", "wait 1",
            "type " + Sign + "InputField-UserName ab", "type " + Sign + "InputField-UserPassword signpw12", "click " + Sign + "Button-SignUp",
            "show " + Sign + "Text-WrongTips", "type " + Sign + "InputField-UserName signup_test1", "click " + Sign + "Button-SignUp", "wait 5",
            "type " + Nick + "InputField-NickName 注册小明", "click " + Nick + "Button-Sure", "wait 5", "show UI");
        Assert.Contains("Text-WrongTips \"用户名为6-16位字母、数字或下划线\"", shown);
        Assert.Contains("Text-NickName \"注册小明\"", shown);
        // A new device tries the same name with another password and gets the already-registered
        // tip. It then goes back and logs in with the first password, reaching the first run's
        // nickname. The fixed name works because each test run starts with no accounts.
        shown = GameRun.Play(GameRun.NewDevice(), "wait 15", "click " + Login + "Button-SignUp", "wait 1",
            "type " + Sign + "InputField-UserName signup_test1", "type " + Sign + "InputField-UserPassword other123", "click " + Sign + "Button-SignUp",
            "wait 2", "show " + Sign + "Text-WrongTips", "click " + Sign + "Button-Back", "wait 1",
            "type " + Login + "InputField-UserName signup_test1", "type " + Login + "InputField-UserPassword signpw12", "click " + Login + "Button-Login",
            "wait 5", "show UI");
        Assert.Contains("Text-WrongTips \"该用户名已被注册\"", shown);
        Assert.Contains("Text-NickName \"注册小明\"", shown);
    }

    [Fact]
    public void GuestBindsANameThenLogsInWithItElsewhere()
    {
        const string Self = "UI/UIRootFront/PlayerSelfInfoPanel/PlayerSelfInfo/";
        const string Bind = "UI/UIRootFront/BindDingAccountPanel/BindDingAccount/";
        // The guest closes the tutorial dialog and opens the self info. The bind button is printed
        // before binding, and the self-info panel is printed again afterwards.
        string shown = GameRun.Play(GameRun.NewDevice(), "wait 15", "click " + Login + "Button-LoginTourist", "wait 5",
            "type " + Nick + "InputField-NickName 绑号小明", "click " + Nick + "Button-Sure", "wait 5",
            "click UI/UIRootFront/Guidancedialog1Panel/Guidancedialog1", "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Self",
            "show " + Self + "Button-BindAccount", "click " + Self + "Button-BindAccount", "wait 1",
            "type " + Bind + "InputField-UserName bind_test1", "type " + Bind + "InputField-UserPassword bindpw12", "click " + Bind + "Button-Sure",
            "wait 2", "show UI/UIRootFront/PlayerSelfInfoPanel");
        // Splitting at the first "PlayerSelfInfoPanel" separates what was printed before binding
        // from the panel printed after it. The bind button must appear only in the first part.
        int bound = shown.IndexOf("PlayerSelfInfoPanel");
        Assert.Contains("Button-BindAccount", shown.Substring(0, bound));
        Assert.DoesNotContain("Button-BindAccount", shown.Substring(bound));
        // A fresh device logs in with the bound name and password and must reach the guest's
        // nickname.
        shown = GameRun.Play(GameRun.NewDevice(), "wait 15", "type " + Login + "InputField-UserName bind_test1",
            "type " + Login + "InputField-UserPassword bindpw12", "click " + Login + "Button-Login", "wait 5", "show UI");
        Assert.Contains("Text-NickName \"绑号小明\"", shown);
    }
}

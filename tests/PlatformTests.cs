// Version check and update, server closed, invites, account lock, quit; and the data helpers' rules in-process.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using ICSharpCode.SharpZipLib.Zip;
using Xunit;

/// <summary>
/// The UI tests here run the host as a separate dotnet process through Play, feeding it commands on
/// standard input and asserting on what it prints; the last two tests call the data helpers
/// directly in the test process.
/// </summary>
public class PlatformTests
{
    const string Front = "UIRoot/UIRootFront/";

    // GameRun.Play with settings of the outside world; PEEKABOO_SERVER "" = the host starts its own servers
    static string Play(Dictionary<string, string> env, params string[] commands) { return Play(env, false, commands); }

    // "@login NAME": once the commands before it have run, the account logs in on another device (this one's login ends)
    // "@sleep SECONDS": real time passes before the next command; "@sms PATH PHONE": types the SMS code sent to the phone
    // quitting: whether the game may end the program itself (it is then given 10 s before the player quits); the output
    // then ends with "(quit by the game)" if it did
    static string Play(Dictionary<string, string> env, bool quitting, params string[] commands)
    {
        // Host.dll is looked up beside the test assembly and quoted so that a base directory with
        // spaces still reaches dotnet as one argument.
        ProcessStartInfo psi = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Host.dll") + "\"");
        psi.WorkingDirectory = GameRun.Root;
        // Standard input carries the commands, and the two output streams are collected for the
        // assertions.
        psi.RedirectStandardInput = psi.RedirectStandardOutput = psi.RedirectStandardError = true;
        // These defaults come first so that the env entries applied below can override them, for
        // example PEEKABOO_SERVER "" to have the host start its own servers.
        psi.Environment["PEEKABOO_SERVER"] = GameRun.Server;
        psi.Environment["PEEKABOO_DATA"] = GameRun.NewDevice();
        foreach (KeyValuePair<string, string> e in env) psi.Environment[e.Key] = e.Value;
        using (Process p = Process.Start(psi))
        {
            // Both streams are read asynchronously before any command is written, so the child
            // never blocks on a full output pipe while the loop is still writing; the results are
            // only taken at the end.
            Task<string> err = p.StandardError.ReadToEndAsync();
            Task<string> output = p.StandardOutput.ReadToEndAsync();
            foreach (string c in commands)
            {
                // Plain commands go straight to the host; commands starting with "@" are carried
                // out here by the test itself.
                if (!c.StartsWith("@")) { p.StandardInput.WriteLine(c); continue; }
                // Flushing first lets the host receive everything written so far before the test
                // pauses.
                p.StandardInput.Flush();
                // "@sleep 2.5" strips its 7-character prefix and sleeps 2500 ms; every other "@"
                // command waits a fixed 3000 ms before acting.
                System.Threading.Thread.Sleep(c.StartsWith("@sleep ") ? (int)(double.Parse(c.Substring(7)) * 1000) : 3000);
                // For "@sms PATH PHONE", sms[1] is the field path and sms[2] the phone, so neither
                // may contain a space; the code typed is whatever GameServer.SmsCode holds for
                // that phone.
                string[] sms = c.Split(' ');
                if (c.StartsWith("@sms ")) p.StandardInput.WriteLine("type " + sms[1] + " " + GameServer.SmsCode(sms[2]));
                // "@login NAME" logs NAME in from the test process with the fixed password, so the
                // host's own session for that account ends.
                if (!c.StartsWith("@login ")) continue;
                Post("/api/account/login", new Hashtable { { "name", c.Substring(7) }, { "pwd", "right123" } });
            }
            p.StandardInput.Flush();
            // With quitting, the game gets 10 s to exit by itself; output.Result and err.Result
            // only complete once the process has closed its streams.
            if (quitting && p.WaitForExit(10000)) return output.Result + err.Result + "(quit by the game)";
            // Otherwise the host is told to quit and its input is closed, so it sees end of input
            // after the last command.
            p.StandardInput.WriteLine("quit");
            p.StandardInput.Close();
            // Kill(true) ends the whole process tree, and the joined commands in the exception
            // show which run hung.
            if (!p.WaitForExit(180000)) { p.Kill(true); throw new TimeoutException(string.Join("; ", commands)); }
            // Stdout and stderr are appended one after the other, not interleaved, so assertions
            // can only test for containment, never for order across the two.
            return output.Result + err.Result;
        }
    }

    [Fact]
    public void NewVersionIsDownloadedAndInstalled()
    {
        // With the host's own servers and a required version of 9.0, the test expects the version
        // check to answer 506, the download to reach 100%, and the Android install intent to
        // start.
        string shown = Play(new Dictionary<string, string> { { "PEEKABOO_SERVER", "" }, { "PEEKABOO_MIN_VERSION", "9.0" } },
            "wait 5", "click " + Front + "VersionLoadPanel/VersionLoad/Button-Sure", "wait 3", "show " + Front);
        Assert.Contains("HTTP /api/version/check -> 506", shown);
        Assert.Contains("下载进度:100.00%", shown);
        Assert.Contains("[Android] startActivity android.content.Intent", shown);
    }

    [Fact]
    public void FailedDownloadOffersRetryAndNeverInstalls()
    {
        string win = Front + "AndroidDownloadNewVersionPanel/AndroidDownloadNewVersion/";
        // Port 1 on loopback is given as the download source, so the download is expected to fail
        // and the retry/quit windows to follow.
        string shown = Play(new Dictionary<string, string> { { "PEEKABOO_SERVER", "" }, { "PEEKABOO_MIN_VERSION", "9.0" }, { "PEEKABOO_DOWNLOAD_URL", "http://127.0.0.1:1/none.apk" } },
            "wait 5", "click " + Front + "VersionLoadPanel/VersionLoad/Button-Sure", "wait 3", "show " + win,
            "click " + win + "Close", "wait 1", "click " + Front + "AndroidDownQuitPanel/AndroidDownQuit/Sure", "wait 1", "show " + Front);
        Assert.Contains("DownloadError", shown);
        Assert.DoesNotContain("startActivity", shown);
        // Only the last UIRootFront dump is checked, with "\r" removed so the line-end match works
        // on either newline style: the download window must be gone from it, while VersionLoad
        // remains.
        Assert.DoesNotContain("AndroidDownloadNewVersion\n", shown.Substring(shown.LastIndexOf("UIRootFront")).Replace("\r", ""));
        Assert.Contains("VersionLoad", shown.Substring(shown.LastIndexOf("UIRootFront")));
    }

    [Fact]
    public void IPhoneUpdateHelpOpensTheDownloadPage()
    {
        string help = Front + "IOSDownLoadHelpPanel/IOSDownLoadHelp/";
        string shown = Play(new Dictionary<string, string> { { "PEEKABOO_SERVER", "" }, { "PEEKABOO_MIN_VERSION", "9.0" }, { "PEEKABOO_PLATFORM", "IPhonePlayer" } }, true,
            "wait 5", "click " + Front + "VersionLoadPanel/VersionLoad/Button-Sure", "wait 1", "click " + help + "Button_GoRight",
            "click " + help + "Button-ToDown", "click " + help + "Button-Close");
        Assert.Matches("Application.OpenURL http://127.0.0.1:[0-9]+/peekaboo.apk", shown);
        Assert.DoesNotContain("AndroidDownloadNewVersion", shown);
        Assert.EndsWith("(quit by the game)", shown);
    }

    [Fact]
    public void IPhoneStartLoadsTheStoreBeforeTheGameData()
    {
        // This test keeps the default server and only waits and dumps the UI; store initialisation
        // with 6 products must appear, and the login field must still be reached afterwards.
        string shown = Play(new Dictionary<string, string> { { "PEEKABOO_PLATFORM", "IPhonePlayer" } }, "wait 12", "show UI");
        Assert.Contains("Inited successfully, Available products count: 6", shown);
        Assert.Contains("InputField-UserName", shown);
    }

    [Fact]
    public void ClosedServerShowsItsNoticeAndQuits()
    {
        // The maintenance text set here must come back unchanged in the ServerClose panel, after
        // the version check answers 910.
        string shown = Play(new Dictionary<string, string> { { "PEEKABOO_SERVER", "" }, { "PEEKABOO_MAINTENANCE", "停服维护，十点开服" } }, true,
            "wait 5", "wait 2", "show " + Front, "click " + Front + "ServerClosePanel/ServerClose/Button-Close");
        Assert.Contains("HTTP /api/version/check -> 910", shown);
        Assert.Contains("ServerClose \"停服维护，十点开服\"", shown);
        Assert.EndsWith("(quit by the game)", shown);
    }

    [Fact]
    public void InviteLinkIsReportedAtGuestLogin()
    {
        // The link carries type and pid; the pid 7 must show up as "invite@7", and the install
        // report must go to the server.
        string shown = Play(new Dictionary<string, string> { { "PEEKABOO_MOBLINK", "type=invite&pid=7" } },
            "wait 12", "click UI/UIRootFront/LoginPanel/Login/Button-LoginTourist", "wait 4");
        Assert.Contains("invite@7", shown);
        Assert.Contains("HTTP /api/invite/install -> 500", shown);
    }

    [Fact]
    public void InviteLinkWithoutInviterIsRefused()
    {
        // Without pid, the game shows the missing-key text and sends no install request at all.
        string shown = Play(new Dictionary<string, string> { { "PEEKABOO_MOBLINK", "type=invite" } },
            "wait 12", "click UI/UIRootFront/LoginPanel/Login/Button-LoginTourist", "wait 4");
        Assert.Contains("缺少key：type或pid", shown);
        Assert.DoesNotContain("/api/invite/install", shown);
    }

    // a request to the game server as the game makes it (AES of the JSON), answering the data of the reply
    static System.Text.Json.JsonElement Post(string route, Hashtable param)
    {
        using (HttpClient client = new HttpClient())
        {
            // The request body is the AES text of the MiniJSON encoding of param, the same form
            // the game itself sends.
            string body = BrareRa.AesEncryptor.Encrypt(MiniJSON.jsonEncode(param));
            string answer = client.PostAsync(GameRun.Server + route, new StringContent(body)).Result.Content.ReadAsStringAsync().Result;
            // The reply is decrypted and parsed, and only its "data" member is returned; Clone
            // detaches the element from the undisposed JsonDocument, and a reply without "data"
            // throws KeyNotFoundException.
            return System.Text.Json.JsonDocument.Parse(BrareRa.AesEncryptor.Decrypt(answer)).RootElement.GetProperty("data").Clone();
        }
    }

    // a registered account (password right123); ready: named and past the tutorial
    static string Account(bool ready)
    {
        // "pf" plus the first 8 hex digits of a new Guid gives a 10-character name that is
        // unlikely to clash with accounts left by earlier runs.
        string name = "pf" + Guid.NewGuid().ToString("N").Substring(0, 8);
        // The token in the registration reply authorises the two setup calls below; unready
        // accounts skip them, as the wrong-password test needs only a login.
        string tk = Post("/api/account/register", new Hashtable { { "name", name }, { "pwd", "right123" } }).GetProperty("tk").GetString();
        if (ready)
        {
            Post("/api/player/nickname", new Hashtable { { "tk", tk }, { "nn", name } });
            Post("/api/player/guide", new Hashtable { { "tk", tk }, { "step", 100 } });
        }
        return name;
    }

    // the commands that log the account in from a new device (lobby reached when ready, its announcement closed)
    static List<string> LogIn(string name, string pwd = "right123")
    {
        string login = "UI/UIRootFront/LoginPanel/Login/";
        // Index 0 is the startup wait and indexes 1 to 6 are the login and announcement steps; the
        // password reset test takes GetRange(1, 6) because its login page is already open.
        return new List<string> { "wait 12", "type " + login + "InputField-UserName " + name, "type " + login + "InputField-UserPassword " + pwd, "click " + login + "Button-Login", "wait 3",
            "click UI/UIRootFront/AnnouncementPanel/Announcement/Button-Close", "wait 1" };
    }

    const string Lobby = "UI/UIRootFront/MainInterfacePanel/MainInterface/";

    [Fact]
    public void HttpShieldCoversARequestAndShowsAnExpiredLogin()
    {
        string name = Account(true);
        List<string> c = LogIn(name);
        c.AddRange(new[] { "click " + Lobby + "Button-Rank", "show UI/UIRootFront", "wait 1", "show UI/UIRootFront",
            "click UI/UIRootFront/RankPanel/Rank/Button-Close", "@login " + name, "wait 61", "click " + Lobby + "Button-Rank", "wait 1", "show UI/UIRootFront/HttpPanel",
            "click UI/UIRootFront/HttpPanel/Http/Button-Sure", "wait 3", "show UI" });
        // Splitting on "UIRootFront\n" puts each UIRootFront dump in its own piece: shows[1] is
        // the dump taken right after the rank click, shows[2] the one a second later, running on
        // to the HttpPanel dump, and shows[3] the final "show UI".
        string[] shows = Play(new Dictionary<string, string>(), c.ToArray()).Split("UIRootFront\n");
        // Straight after the click, the HttpPanel shield covers the rank request that is still
        // pending.
        Assert.Contains("HttpPanel", shows[1]);
        // One second later the shield is gone; only the text before the separate HttpPanel dump is
        // searched, since that dump names the panel itself.
        Assert.DoesNotContain("HttpPanel", shows[2].Substring(0, shows[2].IndexOf("\nHttpPanel")));
        // After the outside "@login", the next rank request meets an ended session and shows the
        // expired-login tip, and confirming it leads to LoginAutoPanel.
        Assert.Contains("Text-Tip \"登录失效，请重新登录\"", shows[2]);
        Assert.Contains("LoginAutoPanel", shows[3]);
    }

    [Fact]
    public void MusicToggleIsKeptAndQuitAsksFirst()
    {
        string set = "UI/UIRootFront/SetPanel/Set/";
        List<string> c = LogIn(Account(true));
        // The music toggle is switched off, the settings closed and reopened, and the dumped
        // toggle must still read [off]; quitting then asks for confirmation, logs out to analytics
        // and ends the game.
        c.AddRange(new[] { "click " + Lobby + "Button-Set", "wait 1", "toggle " + set + "Toggle-Music", "click " + set + "Button-Close",
            "click " + Lobby + "Button-Set", "wait 1", "show " + set + "Toggle-Music", "click " + set + "Button-QuitGame", "wait 1",
            "show UI/UIRootFront/QuitGamePanel", "click UI/UIRootFront/QuitGamePanel/QuitGame/Button-Sure" });
        string shown = Play(new Dictionary<string, string>(), true, c.ToArray());
        Assert.Contains("Toggle-Music [off]", shown);
        Assert.Contains("Button-Sure", shown);
        Assert.Contains("[Analytics] LogOut", shown);
        Assert.EndsWith("(quit by the game)", shown);
    }

    [Fact]
    public void FiveWrongPasswordsLockTheAccount()
    {
        string name = Account(false);
        string login = "UI/UIRootFront/LoginPanel/Login/";
        List<string> commands = new List<string> { "wait 12", "type " + login + "InputField-UserName " + name, "type " + login + "InputField-UserPassword wrong123" };
        // Five login attempts with the same wrong password; the test expects a 204 from the login
        // route and the lock panel showing an unlock time.
        for (int i = 0; i < 5; i++) { commands.Add("click " + login + "Button-Login"); commands.Add("wait 1"); }
        commands.Add("show UI");
        string shown = Play(new Dictionary<string, string>(), commands.ToArray());
        Assert.Contains("HTTP /api/account/login -> 204", shown);
        Assert.Contains("AccountLocked", shown);
        Assert.Contains("解封时间：", shown);
    }

    [Fact]
    public void PhoneIsBoundOnceItsSmsCodeIsRight()
    {
        string bind = "UI/UIRootFront/BindingPhonePanel/BindingPhone/";
        // Random.Next's upper bound is exclusive, so the suffix is 10000000 to 99999998 and the
        // number always has 11 digits.
        string phone = "139" + new Random().Next(10000000, 99999999);
        List<string> c = LogIn(Account(true));
        // The steps are: a 5-digit number rejected before any code is sent, the real number
        // getting a code, a wrong code 0, and then the right code typed by "@sms".
        c.AddRange(new[] { "click " + Lobby + "Button-Self", "wait 1", "click UI/UIRootFront/PlayerSelfInfoPanel/PlayerSelfInfo/Button-BindPhone", "wait 1",
            "type " + bind + "InputField-Phone 12345", "click " + bind + "Button-GetCode", "show " + bind + "Text-WrongTips",
            "type " + bind + "InputField-Phone " + phone, "click " + bind + "Button-GetCode", "wait 1", "show " + bind + "Text-WrongTips",
            "type " + bind + "InputField-Code 0", "click " + bind + "Button-Sure", "wait 1", "show " + bind + "Text-WrongTips",
            "@sms " + bind + "InputField-Code " + phone, "click " + bind + "Button-Sure", "wait 1", "show UI/UIRootFront" });
        string shown = Play(new Dictionary<string, string>(), c.ToArray());
        Assert.Contains("Text-WrongTips \"请输入正确的手机号\"", shown);
        Assert.Contains("Text-WrongTips \"验证码已发送\"", shown);
        Assert.Contains("Text-WrongTips \"提交的验证码错误\"", shown);
        // In the last UIRootFront dump the self-info panel stays open, but both its bind button
        // and the binding panel are gone.
        string last = shown.Substring(shown.LastIndexOf("UIRootFront"));
        Assert.Contains("PlayerSelfInfo", last);
        Assert.DoesNotContain("Button-BindPhone", last);
        Assert.DoesNotContain("BindingPhone", last);
        Assert.Contains("HTTP /api/player/phone -> 500", shown);
    }

    [Fact]
    public void ForgottenPasswordIsResetThroughTheBoundPhone()
    {
        string name = Account(true), reset = "UI/UIRootFront/RetrievePasswordPanel/RetrievePassword/";
        string phone = "137" + new Random().Next(10000000, 99999999), unbound = "136" + new Random().Next(10000000, 99999999);
        // The phone is bound straight on the server, while the second number stays unbound, for
        // the negative case.
        Assert.True(GameServer.BindPhone(name, phone));
        // The first reset attempt uses the unbound number and must end in the no-account tip; the
        // second uses the bound number, and the route's 301 answer is asserted.
        List<string> c = new List<string> { "wait 12", "click UI/UIRootFront/LoginPanel/Login/forgetPasswordTxt_Btn", "wait 1",
            "type " + reset + "InputField-Phone " + unbound, "click " + reset + "Button-GetCode", "wait 1", "@sms " + reset + "InputField-Code " + unbound,
            "type " + reset + "InputField-Password newpass88", "click " + reset + "Button-Sure", "wait 1", "show " + reset + "Text-WrongTips",
            "wait 61", "type " + reset + "InputField-Phone " + phone, "click " + reset + "Button-GetCode", "wait 1", "@sms " + reset + "InputField-Code " + phone,
            "click " + reset + "Button-Sure", "wait 1" };
        // The initial wait is skipped because the reset leaves the login page already on screen;
        // logging in with newpass88 must reach the lobby.
        c.AddRange(LogIn(name, "newpass88").GetRange(1, 6));
        c.Add("show UI/UIRootFront");
        string shown = Play(new Dictionary<string, string>(), c.ToArray());
        Assert.Contains("Text-WrongTips \"该手机号没有绑定账号\"", shown);
        Assert.Contains("HTTP /api/account/password -> 301", shown);
        Assert.Contains("MainInterfacePanel", shown.Substring(shown.LastIndexOf("UIRootFront")));
    }

    [Fact]
    public void StoreRatingFromKTPlayIsReportedOnlyAfterThirtySeconds()
    {
        string kt = "click " + Lobby + "KTPlay/Button-KTPlay";
        List<string> c = LogIn(Account(true));
        // The first Done comes at once and the second after 33 real seconds, so exactly one rate
        // report may reach the server.
        c.AddRange(new[] { kt, "wait 1", "show SKStoreProductView", "click SKStoreProductView/Button-Done", "wait 1",
            kt, "wait 1", "@sleep 33", "click SKStoreProductView/Button-Done", "wait 1" });
        string shown = Play(new Dictionary<string, string> { { "PEEKABOO_KTPLAY_LINK", "AppStore.Rate" } }, c.ToArray());
        Assert.Contains("Button-Done", shown);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(shown, "HTTP /api/ios/rate -> 500"));
    }

    [Fact]
    public void InsideAccountSeesTheDebugOverlay()
    {
        string name = Account(true);
        // SetInside marks the account on the server before login, so the OnGUI overlay's toggle
        // button and its box with the server address and FPS are expected.
        Assert.True(GameServer.SetInside(name));
        List<string> c = LogIn(name);
        c.AddRange(new[] { "show OnGUI", "click OnGUI/显示/隐藏", "wait 0.1", "show OnGUI" });
        string shown = Play(new Dictionary<string, string>(), c.ToArray());
        Assert.Contains("Button \"显示/隐藏\"", shown);
        Assert.Matches("Box \"登录服务器地址：http://127.0.0.1:[0-9]+.*FPS：", shown);
    }

    // the rules the jobs rest on, in-process

    [Fact]
    public void AesRoundTripAndMd5()
    {
        string secret = BrareRa.AesEncryptor.Encrypt("{\"name\":\"玩家\"}");
        Assert.NotEqual("{\"name\":\"玩家\"}", secret);
        Assert.Equal("{\"name\":\"玩家\"}", BrareRa.AesEncryptor.Decrypt(secret));
        // The MD5 of ASCII "abc" is the standard test vector; the string overload given a file
        // that is not in the new directory must return an empty string rather than throw.
        Assert.Equal("900150983cd24fb0d6963f7d28e17f72", Md5CRC.Md5HashCode(Encoding.ASCII.GetBytes("abc")));
        Assert.Equal(string.Empty, Md5CRC.Md5HashCode(Path.Combine(GameRun.NewDevice(), "PK.db")));
    }

    [Fact]
    public void UnzipReturnsTheRootFileAndKeepsFolders()
    {
        string dir = GameRun.NewDevice();
        string zip = Path.Combine(dir, "Map.zip");
        using (ZipOutputStream z = new ZipOutputStream(File.Create(zip)))
        {
            // Each entry's content is its own name, so reading a file back shows which entry
            // produced it; "../evil.json" names a path one level above the target folder.
            foreach (string entry in new[] { "Park.json", "Tomb/a.json", "Tomb/b/c.json", "../evil.json" })
            {
                z.PutNextEntry(new ZipEntry(entry));
                byte[] b = Encoding.UTF8.GetBytes(entry);
                z.Write(b, 0, b.Length);
            }
        }
        string outDir = Path.Combine(dir, "MapDic");
        Directory.CreateDirectory(outDir);
        // unZipFile is expected to return the entry at the archive's root and to recreate nested
        // folders under outDir.
        Assert.Equal("Park.json", ZipHelper.unZipFile(zip, outDir));
        Assert.Equal("Tomb/b/c.json", File.ReadAllText(Path.Combine(outDir, "Tomb", "b", "c.json")));
        Assert.Equal("Tomb/a.json", File.ReadAllText(Path.Combine(outDir, "Tomb", "a.json")));
        // Nothing may be written into dir, the parent of outDir, by the entry that climbs a level.
        Assert.False(File.Exists(Path.Combine(dir, "evil.json")));
        // A missing archive must not throw; the returned text is expected to start with "1; ".
        Assert.StartsWith("1; ", ZipHelper.unZipFile(Path.Combine(dir, "none.zip"), outDir));
    }
}

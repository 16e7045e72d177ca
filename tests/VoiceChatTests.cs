using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

// Voice chat in a match (VoiceChatControl over the game's VoiceChat and the voice stand-in).
public class VoiceChatTests
{
    [Fact]
    public void PushToTalkInAMatch_CountsDownThenTheChannelCyclesToMuteAndEveryone()
    {
        const string voice = "GameUIHunt(Clone)/VoiceChatControl/";
        string shown = GameRun.Play(GameRun.NewDevice(), GameRun.Cmds(GameRun.ToLobby("talker"),
            "click UI/UIRootFront/MainInterfacePanel/MainInterface/Button-Survival", "wait 3",
            "click UI/UIRootFront/GameRuleHelpPanel/GameRuleHelp/Button-StartGame", "wait 12",
            "click " + voice + "Button_StartSpeak", "wait 1", "show " + voice,
            // a press while the button rests (disabled) does nothing: the rest counts on
            "wait 6", "click " + voice + "Button_StartSpeak", "wait 1", "show " + voice + "Text_SpeakCountDown", "wait 15", "show " + voice,
            "click " + voice + "Button_ChangeTarget", "show " + voice + "Text_Target", "click " + voice + "Button_ChangeTarget", "show " + voice + "Text_Target"));
        // hunt mode talks to everyone ("聊天"); speaking 5 s, then the button rests 10 s; the channel cycles to mute and back
        Assert.Contains("Text_SpeakCountDown_MiddleDown \"你正在说话（5）\"", shown);
        // One match means the self-speak image appeared only during the first press; the press
        // while resting started no new speech.
        Assert.Single(Regex.Matches(shown, "Image_SelfSpeak"));
        // The ^ anchor with Multiline skips the Text_SpeakCountDown_MiddleDown line. About 8 s
        // pass after the first press (5 s speaking, then 3 s of the 10 s rest), so the rest
        // countdown reads about 7; the 6–9 range allows for timing slack.
        Assert.InRange(int.Parse(Regex.Match(shown, "^Text_SpeakCountDown \"(\\d+)\"", RegexOptions.Multiline).Groups[1].Value), 6, 9);
        // The first two values come from the two full-panel shows. Each click then advances the
        // channel, to mute and back to everyone.
        Assert.Equal(new[] { "聊天", "聊天", "静音", "聊天" }, Regex.Matches(shown, "Text_Target \"(.+?)\"").Select(m => m.Groups[1].Value));
    }
}

/*
 * Shows another player's name in one voice row and blinks a gray image over a green one every
 * otherSpeakChangeSpeed seconds while the row is active; deactivating the row stops the blinking.
 */
using UnityEngine;
using UnityEngine.UI;

public class VoiceChatTipsItem : MonoBehaviour
{

    private Text Text_Speaker;

    private Image Image_OtherSpeaking_Green;

    private Image Image_OtherSpeaking_Gray;

    private string selfName;

    private float otherSpeakChangeSpeed = 0.15f;

    private float speakTimes = 5f;


    // Use this for initialization
    void Awake()
    {

        Image_OtherSpeaking_Green = GameUtility.FindDeepChild<Image>(gameObject, "Image_OtherSpeaking_Green");
        Image_OtherSpeaking_Gray = GameUtility.FindDeepChild<Image>(gameObject, "Image_OtherSpeaking_Gray");

        Text_Speaker = GameUtility.FindDeepChild<Text>(gameObject, "Text_Speaker");
    }

    //由于该函数的不确定性进行判断使用Invoke 不使用协程。
    public void OnOtherPlayerSpeak(string speakerName = "在说话")
    {
        Image_OtherSpeaking_Gray.enabled = false;
        Image_OtherSpeaking_Green.enabled = true;

        Text_Speaker.text = speakerName;
        // Each call schedules another repeating toggle; UpdatePlayerSpeakerListState deactivates
        // the row before calling this, and OnDisable cancels the earlier toggle first.
        InvokeRepeating("CahngeSpeakImageState", otherSpeakChangeSpeed, otherSpeakChangeSpeed);
    }

    private void CahngeSpeakImageState()
    {
        // Flips the gray image each tick, so with 0.15 it shows for 0.15 s and then hides for 0.15
        // s.
        Image_OtherSpeaking_Gray.enabled = Image_OtherSpeaking_Gray.enabled ? false : true;
    }

    void OnDisable()
    {
        CancelInvoke("CahngeSpeakImageState");
    }
}

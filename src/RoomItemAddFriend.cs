/*
 * Asks the player whether to add a named friend. Awake finds the title and both buttons and wires
 * their clicks. Init stores the name and a callback. Each click plays the button sound and pops
 * the top window from UIMainController.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomItemAddFriend : UIBaseWindow
{
    private Text titleTxt;
    private int friendID;
    private string friendName;
    private string roomId;
    private GameObject agreeBtn;
    private GameObject refuseBtn;
    private System.Action callback;
    // Use this for initialization
    void Awake()
    {
        titleTxt = GameUtility.FindDeepChild<Text>(this.gameObject,"Text_Title");
        agreeBtn = GameUtility.FindDeepChild(this.gameObject,"Button_Agree").gameObject;
        refuseBtn = GameUtility.FindDeepChild(this.gameObject,"Button_Refuse").gameObject;
        EventTriggerListener.OnClickAddListener(agreeBtn,OnClickAgreeInvite);
        EventTriggerListener.OnClickAddListener(refuseBtn,OnClickRefuseInvite);
    }

    public void Init(string name,System.Action callback)
    {
        this.callback = callback;
        friendName = name;
        // Both buttons are re-enabled on each Init, so a reused window starts clickable.
        agreeBtn.GetComponent<Button>().enabled = true;
        refuseBtn.GetComponent<Button>().enabled = true;
        titleTxt.text = "是否添加<color=#00ff41ff>"+friendName+"</color>为好友";
    }

    public void OnClickAgreeInvite()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // The callback runs only on agree and before Pop, so refusing never invokes it.
        callback();
        UIMainController.GetInstance().Pop ();
    }
    public void OnClickRefuseInvite()
    {
       
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance ().Pop ();
    }

    // Update is called once per frame
    void Update()
    {

    }
}

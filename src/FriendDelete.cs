/*
 * Confirmation dialog for deleting a friend. Init stores the friend's id and name and puts the
 * name into the question in green rich text. Yes sends the removal over the socket; No just closes
 * the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendDelete : UIBaseWindow
{
    private GameObject yesBtnGo;
    private GameObject noBtnGo;
    private Text titleText;

    private int friendID;
    private string friendName;

    private void Awake()
    {
        yesBtnGo = GameUtility.FindDeepChild(gameObject, "Button-Yes").gameObject;
        noBtnGo = GameUtility.FindDeepChild(gameObject, "Button-No").gameObject;
        EventTriggerListener.OnClickAddListener(yesBtnGo, OnYesClick);
        EventTriggerListener.OnClickAddListener(noBtnGo, OnNoClick);
        titleText = GameUtility.FindDeepChild<Text>(gameObject, "Text-Title");
    }

    public void Init(int id, string name)
    {
        friendID = id;
        friendName = name;
        titleText.text = "是否确认删除好友\n<color=#00ff41ff>" + friendName + "</color>？";
    }

    private void OnYesClick()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);

        // The removal is sent without waiting for a reply. The two pops then close this dialog and
        // the FriendMessage window that pushed it.
        KFSocketIOManager.getInstance().sendRemoveFriendEvent(GamePlayData.GetInstance().PlayerID, friendID);

        UIMainController.GetInstance().Pop();
        UIMainController.GetInstance().Pop();
    }

    private void OnNoClick()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        // Cancelling pops only this dialog, returning to the friend's profile.
        UIMainController.GetInstance().Pop();
    }
}

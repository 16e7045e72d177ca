/*
 * Server-closed notice: SetContent writes the message into the first Text found among its
 * children, and the close button plays a click sound and quits the application.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using BrareRa;

public class ServerClose : UIBaseWindow
{
    GameObject closeBtnGo;
    Text contentText;

    void Awake()
    {
        contentText = gameObject.transform.GetComponentInChildren<Text>();
        closeBtnGo = this.transform.FindChild("Button-Close").gameObject;
        EventTriggerListener.OnClickAddListener(closeBtnGo, OnCloseClick);
    }
    void OnCloseClick()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
		Application.Quit();
    }
    public void SetContent(string content)
    {
        Debug.Log(content+"      dd      ");
        contentText.text = content;
    }
}

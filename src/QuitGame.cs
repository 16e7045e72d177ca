/*
 * Asks the player to confirm quitting: the close button pops this window, and the confirm button
 * pauses music, logs out through DataAnalysisHelper, closes the socket and then asks
 * LoadingScenesManager to quit.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitGame : UIBaseWindow
{
    GameObject closeBtn;
    GameObject sureBtn;

    private void Awake()
    {
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        sureBtn = GameUtility.FindDeepChild(gameObject, "Button-Sure").gameObject;
        EventTriggerListener.OnClickAddListener(closeBtn, () =>
        {
            UIMainController.GetInstance().Pop();
        });

        EventTriggerListener.OnClickAddListener(sureBtn, () =>
        {
            AudioManager.instance.PauseBackgroundMusic();
            DataAnalysisHelper.LogOut();
            KFSocketIOManager.getInstance().Close();
            LoadingScenesManager.GetInstance.QuitGame();
        });
       
    }
    void Update()
    {

    }
}

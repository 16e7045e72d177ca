/*
 * Shows the invite-reward window. Each time it is enabled, it hides the nested replacement panel
 * and fills in the reward count and invite link from GamePlayData. The copy button copies the
 * link, and only on a "YES" reply does it show a tip and log an analytics event. The get-coin
 * button opens the replacement panel and passes this window in, so the panel can call CoinChange
 * after a successful claim to refresh the reward count.
 */
using UnityEngine;
using UnityEngine.UI;

public class InviteInstall : UIBaseWindow
{
	private GameObject closeBtn;

	private GameObject getCoinBtn;

	private GameObject copyBtn;

	private Text rewardConTxt;

	private Text linkTxt;

    private InviteReplacement irpScript;

	void Awake ()
	{
		closeBtn = GameUtility.FindDeepChild (gameObject, "Button-Close_").gameObject;

		getCoinBtn = GameUtility.FindDeepChild (gameObject, "Button-GetCoin_").gameObject;

		copyBtn = GameUtility.FindDeepChild (gameObject, "Button-CopyLink").gameObject;

		rewardConTxt = GameUtility.FindDeepChild<Text> (gameObject, "Text-GetNumber");

		linkTxt = GameUtility.FindDeepChild<Text> (gameObject, "Text-InviteLink");

        irpScript = GameUtility.FindDeepChild<InviteReplacement>(gameObject, "InviteReplacement");

        EventTriggerListener.OnClickAddListener (closeBtn, OnClickClose);

		EventTriggerListener.OnClickAddListener (getCoinBtn, OnClickGetCoin);

		EventTriggerListener.OnClickAddListener (copyBtn, OnClickCopyBtn);
	}

    private void Init()
    {
        // Every opening starts with the claim panel closed, whatever state it was left in.
        irpScript.gameObject.SetActive(false);
        rewardConTxt.text=GamePlayData.GetInstance().RewardCoinByInvited.ToString();

        linkTxt.text=GamePlayData.GetInstance().InviteLin;
		Debug.Log(linkTxt.text);
    }

	private void OnClickCopyBtn()
	{
		AudioManager.instance.PlayEffect (SoundType.Button);

        // Any reply other than the exact string YES leaves the window with no feedback.
        string s= MessageReceiver.instance.OnClickCopyThing_IOS(linkTxt.text);
        if(s=="YES")
        {

		    GameUtility.GetInstance ().CreateDoMoveTips ("复制成功");

            DataAnalysisHelper.InviteInstall("点击复制链接");
        }




    }

	private void OnClickGetCoin()
	{
		AudioManager.instance.PlayEffect (SoundType.Button);

        irpScript.gameObject.SetActive(true);
        irpScript.Init(this);
	}

	private void OnClickClose()
	{
		AudioManager.instance.PlayEffect (SoundType.Button);

		UIMainController.GetInstance ().Pop ();
	}

    public void CoinChange()
    {
        rewardConTxt.text = GamePlayData.GetInstance().RewardCoinByInvited.ToString();
    }

    public override void OnWindowEnable()
    {
        Init();
    }
	
	void Update ()
	{

	}
}

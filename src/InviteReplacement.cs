/*
 * Collects a name and phone number to claim an invite reward. Init, called by InviteInstall,
 * stores the owning window and resets the inputs and form state. The claim handler checks both
 * fields locally and sends them through HttpHelper. On success it updates the player's coins and
 * invite rewards, refreshes the owner and broadcasts the coin change, then switches to the success
 * view. The confirm button returns to an empty form, and close only hides this panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class InviteReplacement : MonoBehaviour, EventListener
{
	private GameObject closeBtn;

	private InputField userNameInput;

	private InputField userPhoneInput;

	private GameObject  getCoinBtn;

	private Text wrongTips;

	private Text endContent;

	private GameObject sureBtn;

	private GameObject inviting;

	private GameObject invitingSuccess;

    /// <summary>
    /// Set in Init; the success callback calls CoinChange on it, so Init has to run before a claim.
    /// </summary>
    InviteInstall inviteInstall;

	void Awake ()
	{
		closeBtn = GameUtility.FindDeepChild (gameObject, "Button-Close").gameObject;

		sureBtn = GameUtility.FindDeepChild (gameObject, "Button-Sure").gameObject;

		getCoinBtn = GameUtility.FindDeepChild (gameObject, "Button-ReGet").gameObject;


		invitingSuccess = GameUtility.FindDeepChild (gameObject, "invitingSuccess").gameObject;

		inviting = GameUtility.FindDeepChild (gameObject, "inviting").gameObject;

		wrongTips = GameUtility.FindDeepChild<Text> (gameObject, "Text-WrongTip");

		endContent = GameUtility.FindDeepChild<Text> (gameObject, "Text-EndContent");

		userNameInput = GameUtility.FindDeepChild<InputField> (gameObject, "InputField-UserName");

		userPhoneInput = GameUtility.FindDeepChild<InputField> (gameObject, "InputField-Phone");

		EventTriggerListener.OnClickAddListener (closeBtn, OnClickClose);

		EventTriggerListener.OnClickAddListener (sureBtn, OnClickSure);

		EventTriggerListener.OnClickAddListener (getCoinBtn, OnClickGetCoinBtn);
	}

    public void Init(InviteInstall ist)
    {
        inviteInstall = ist;
        wrongTips.text = string.Empty;
        userNameInput.text = string.Empty;
        userPhoneInput.text = string.Empty;
        inviting.gameObject.SetActive(true);
        invitingSuccess.gameObject.SetActive(false);
    }

	/// <summary>
	/// Writes the message HttpHelper gives for the response into the error line under the form.
	/// </summary>
	void LogError(BrareRa.ResponseData r_data)
	{
		wrongTips.text = BrareRa.HttpHelper.LogError(r_data);
	}

	/// <summary>
	/// Uses the same message lookup, but writes into the success view's text.
	/// </summary>
	void LogEndMessage(BrareRa.ResponseData r_data)
	{
		endContent.text = BrareRa.HttpHelper.LogError(r_data);
	}


	/// <summary>
	/// 领取奖励
	/// </summary>
	private void OnClickGetCoinBtn ()
	{
        AudioManager.instance.PlayEffect(SoundType.Button);

		// Cleared first so a message from an earlier attempt does not linger.
		wrongTips.text = string.Empty;

		if (!ConvertManager.IsTypeOfUsername (userNameInput.text) || string.IsNullOrEmpty (userNameInput.text))
		{
            // A local failure builds an empty response carrying only a code, so it goes through
            // the same message lookup as server replies.
            BrareRa.ResponseData responseData = new BrareRa.ResponseData(new System.Collections.Hashtable());
            responseData.code = 904;
            LogError(responseData);

            return;
		}

        if (!ConvertManager.IsTypeOfPhoneNum(userPhoneInput.text))
        {
            BrareRa.ResponseData responseData = new BrareRa.ResponseData(new System.Collections.Hashtable());
            responseData.code = 911;
            LogError(responseData);
            return;
        }



        // In the callback, reply code 1100 updates game data and switches views; 1101 and 1102
        // show the message for that reply; any other code shows a fixed text.
        BrareRa.HttpHelper.InviteReplacement (userNameInput.text, userPhoneInput.text,(r_data)=>{
            if (r_data.code == 1100)
            {
                int coin = (int)r_data.data["coin"];
                int rewards = (int)r_data.data[("rewards")];
           

                // The coin and reward counts come straight from the reply and replace the local
                // values instead of adding to them.
                GamePlayData.GetInstance().PlayerCoinNumber = coin;

                GamePlayData.GetInstance().RewardCoinByInvited = rewards;
                inviteInstall.CoinChange();

                // Listeners for event_Coin_Change receive the new coin total as the argument.
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_Coin_Change", GamePlayData.GetInstance().PlayerCoinNumber);

                endContent.text = string.Empty;
                inviting.gameObject.SetActive(false);
                invitingSuccess.gameObject.SetActive(true);
                LogEndMessage(r_data);

                Debug.Log("成功：邀请安装的发起人成功领取奖励,");
            }
            else if (r_data.code == 1101)
            {
                Debug.Log("失败：邀请安装的发起人不存在");
                LogError(r_data);
            }


            else if (r_data.code == 1102)
            {
                Debug.Log("失败：玩家已经被邀请过");
                LogError(r_data);
            }
            else {
                wrongTips.text = "玩家不存爱或者未绑定手机号";
            }



        });
		    



	}

	/// <summary>
	/// Returns the panel from the success view to its empty input form.
	/// </summary>
	private void OnClickSure()
	{
		AudioManager.instance.PlayEffect (SoundType.Button);



		userNameInput.text = string.Empty;
		userPhoneInput.text = string.Empty;
		wrongTips.text = string.Empty;

		inviting.gameObject.SetActive (true);
		invitingSuccess.gameObject.SetActive (false);
	}

	private void OnClickClose()
	{
		AudioManager.instance.PlayEffect (SoundType.Button);

        gameObject.SetActive(false);
	}

	public void RegisterEvent()
	{



	}
	public void UnRegisterEvent()
	{

	}








	void Update ()
	{
	}
}

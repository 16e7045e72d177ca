/*
 * Dialog for choosing the player's nickname, working in two modes held in popEnable.
 * OnWindowEnable calls Init, which resets to the free first-time mode with no close button.
 * PopEnable(true) must therefore be called after the window is enabled to switch to the paid
 * rename mode, which shows the cost image and the close button. The confirm button validates the
 * text, sends it through LoginManager.ModifyNickName and branches on the reply code: 301 is
 * success, 705 opens the shop, and any other code is shown in wrongTipsTxt.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using BrareRa;


public class NickName : UIBaseWindow
{

    Text wrongTipsTxt;
    InputField userNickNameInputField;
    GameObject sureBtn;
    string defaultNickName;
    string nameInput;
    GameObject closeBtn;
    /// <summary>
    /// False for the first-time naming flow and true for a paid rename; it decides what success and
    /// an empty field do.
    /// </summary>
    bool popEnable;
    Image costImage;
    /// <summary>
    /// Reset to 5000 on every Init.
    /// </summary>
    public int costCoinNumber;

    Text freeTips;

    public NickName()
    {
    }
    // Use this for initialization
    void Awake()
    {
        wrongTipsTxt = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-WrongTips");
        userNickNameInputField = GameUtility.FindDeepChild<InputField>(this.gameObject, "InputField-NickName");
        sureBtn = GameUtility.FindDeepChild(this.gameObject, "Button-Sure").gameObject;
        closeBtn = GameUtility.FindDeepChild(this.gameObject, "Button-Close").gameObject;
        costImage = GameUtility.FindDeepChild<Image>(this.gameObject, "Image-Cost");
        freeTips = GameUtility.FindDeepChild<Text>(this.gameObject, "Text-FreeTips");
        EventTriggerListener.OnClickAddListener(sureBtn, OnCliskSureBtn);

        EventTriggerListener.OnClickAddListener(closeBtn, OnCliskCloseBtn);
    }

    private void Init()
    {
        costCoinNumber = 5000;
        wrongTipsTxt.text = string.Empty;
        defaultNickName = GamePlayData.GetInstance().PlayerName;
        // The current name fills the placeholder, and an empty submit in first-time mode sends it
        // as the chosen name.
        userNickNameInputField.placeholder.GetComponent<Text>().text = defaultNickName;
        closeBtn.gameObject.SetActive(false);
        costImage.gameObject.SetActive(false);
        freeTips.gameObject.SetActive(true);
        popEnable = false;
    }


    private void LogErrorInUI(ResponseData responseData)
    {
        // HttpHelper.LogError turns the response into the text shown here.
        wrongTipsTxt.text = HttpHelper.LogError(responseData);
    }

    public void PopEnable(bool popEnable = false)
    {
        // Passing false only stores the flag; it does not hide the rename controls again.
        this.popEnable = popEnable;

        if (popEnable)
        {
            freeTips.gameObject.SetActive(false);
            costImage.gameObject.SetActive(true);
            closeBtn.gameObject.SetActive(true);
        }
    }

    void OnCliskCloseBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }

    public void OnCliskSureBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        if (string.IsNullOrEmpty(userNickNameInputField.text))
        {
            // In first-time mode an empty field keeps the current name; on success, game data is
            // reloaded and guidance is checked only if the load succeeded.
            if (!popEnable)
            {
                LoginManager.GetInstance().ModifyNickName(userNickNameInputField.placeholder.GetComponent<Text>().text, r_data => {
                    if (r_data.code == 301)
                    {
                        Debug.Log("修改成功");
                        HttpHelper.LoadGameData(isLoad =>  {
                            if (isLoad)
                                GuidanceManager.checkGuidance();

                        });
                    }
                });
            }
            else
            {
                UIMainController.GetInstance().Pop();

            }
            return;
        }
        // Invalid names never reach the server; a local response with code 907 goes through
        // LogErrorInUI, so its message comes from the same HttpHelper.LogError path.
        if (!ConvertManager.IsTypeOfNickname(userNickNameInputField.text))
        {
            ResponseData temp = new ResponseData(new System.Collections.Hashtable());
            temp.code = 907;
            LogErrorInUI(temp);
            return;
        }
        // Captured before the request, so the callback stores the name that was sent rather than
        // whatever the field holds when the reply arrives.
        nameInput = userNickNameInputField.text;

        LoginManager.GetInstance().ModifyNickName(userNickNameInputField.text, r_data => {
            if (r_data.code == 301)
            {
                Debug.Log("Change   Name  Success!!");
                GamePlayData.GetInstance().PlayerName = nameInput;
                EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_NickName_Change");
                // Unlike the empty-field path, this first-time success checks guidance without
                // reloading game data.
                if (!popEnable)
                {
                    GuidanceManager.checkGuidance();

                }
                else
                {
                    DataAnalysisHelper.RealCostMoney("改名成功");
                    UIMainController.GetInstance().Pop();
                    GameUtility.GetInstance().CreateDoMoveTips("修改成功");
					// The rename reply carries the updated knapsack as a string, which is stored
					// and then announced to listeners.
					string knapsackData = (string)r_data.data["knapsack"];
					GamePlayData.GetInstance().DealKnapsackInfoMessage(knapsackData);
					EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_update_knapsack_info");
                }

            }
            else if (r_data.code == 705)
            {
                // Code 705 shows a tip and opens the shop on its prop tab.
                DataAnalysisHelper.ClickCostMoney("改名卡不足");
                GameUtility.GetInstance().CreateDoMoveTips ("改名卡不足");
				UIMainController.GetInstance().Push(UIType.Shop);
                UIWindowManager.GetInstance().GetWindow(UIType.Shop).gameObject.GetComponent<Shop>().Init(ShopItemType.Prop);
            }
            else
            {
                LogErrorInUI(r_data);
            }
        });
    }

    public override void OnWindowEnable()
    {
        Init();
    }
}

/*
 * Add-friend window. The player types a nickname, which is checked locally in order (nickname
 * format, not the player's own name, not already a friend) before FriendsManager.LookingForFriend
 * asks the server. When a player is found, an add-friend request goes out over the socket and the
 * window swaps from the Add panel to the AddSuccess panel. Every failure writes a message into
 * wrongTipsTxt. OnWindowEnable resets the panels and texts each time the window is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class FriendInvite : UIBaseWindow
{
    private Text wrongTipsTxt;
    private InputField userNickNameInputField;
    private GameObject sureBtn;
    private GameObject closeBtn;
    private GameObject addGo;
    private GameObject addSuccessGo;
    private void Awake()
    {
        wrongTipsTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-WrongTips");
        userNickNameInputField = GameUtility.FindDeepChild<InputField>(gameObject, "InputField-NickName ");
        sureBtn = GameUtility.FindDeepChild(gameObject, "Button-Sure").gameObject;
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        addGo = GameUtility.FindDeepChild(gameObject, "Add").gameObject;
        addSuccessGo = GameUtility.FindDeepChild(gameObject, "AddSuccess").gameObject;
        EventTriggerListener.OnClickAddListener(sureBtn, OnCliskSureBtn);
        EventTriggerListener.OnClickAddListener(closeBtn, OnCloseClick);
    }

    void Init()
    {
        // Clears the last error and input and restores the Add panel, undoing the success state
        // left by an earlier request.
        wrongTipsTxt.text = string.Empty;
        userNickNameInputField.text = string.Empty;
        addGo.SetActive(true);
        addSuccessGo.SetActive(false);
    }

    private void LogErrorInUI(BrareRa.ResponseData responseData)
    {
        wrongTipsTxt.text = BrareRa.HttpHelper.LogError(responseData);
    }
    private void LogErrorInUI(string wrongTips)
    {
        wrongTipsTxt.text = wrongTips;
    }

    public void OnCliskSureBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);


        if (!ConvertManager.IsTypeOfNickname(userNickNameInputField.text))
        {
            // A locally built response with code 907 lets HttpHelper.LogError supply the
            // bad-nickname message, so it appears in the same text field as server errors.
            BrareRa.ResponseData rData = new BrareRa.ResponseData(new System.Collections.Hashtable());
            rData.code = 907;
            LogErrorInUI(rData);
            return;
        }

        if (userNickNameInputField.text == GamePlayData.GetInstance().PlayerName)
        {
            LogErrorInUI("不能添加自己为好友");
            return;
        }

        if (FriendsManager.defaultManager.GetIsFriend(userNickNameInputField.text))
        {
            LogErrorInUI("该玩家已在您的好友列表");
            return;
        }
        FriendsManager.defaultManager.LookingForFriend(userNickNameInputField.text, (BrareRa.ResponseData r_data) =>
        {
            // On 508 the id from the response becomes the socket target and the success panel
            // replaces the input. On 509 a not-found message is shown. Any other code goes through
            // HttpHelper.LogError.
            if (r_data.code == 508)
            {
                Debug.Log(r_data.data["id"]);
                // Unboxing cast: throws if data["id"] is missing or is not a boxed int.
                int invitedID = (int)r_data.data["id"];

                LogErrorInUI("好友请求发送成功");
                KFSocketIOManager.getInstance().sendAddFriendEvent(GamePlayData.GetInstance().PlayerID, GamePlayData.GetInstance().PlayerName, invitedID);
                addGo.SetActive(false);
                addSuccessGo.SetActive(true);
            }
            else if (r_data.code == 509)
            {
                LogErrorInUI("未查询到该玩家");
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

    private void OnCloseClick()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }
}

/*
 * Shows the world message board as a scrolling list and sends new messages. When the window opens,
 * or when "event_messageBoard_update" fires while the object is active, UpdateMessageBoard pulls
 * the message list from GamePlayData and sorts it. It then reuses a pool of instantiated
 * MessageBoardItem rows, creating or hiding rows so the visible count matches the message count.
 * Two listeners on the input field each roll the text back to the last value they accepted.
 * Sending needs non-empty text and at least one small horn; otherwise a tip appears, and with no
 * horns the Shop opens on its prop tab.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Photon;
using DG.Tweening;
using System.Text.RegularExpressions;

public class MessageBoard : UIBaseWindow
{

	/// <summary>
	/// Set in Awake to the most recently awakened board.
	/// </summary>
	public static MessageBoard instance;

	bool moveIn = false;

	InputField inputSendMessage;
	GameObject sendBtn;
	GameObject closeBtn;
	private List<MessageBoardData> allMessageData = new List<MessageBoardData> ();
	/// <summary>
	/// Row pool: index e shows the e-th sorted message, and rows beyond the message count are
	/// hidden, never destroyed.
	/// </summary>
	public List<MessageBoardItem> allBoardDataItemList = new List<MessageBoardItem> ();
	MessageBoardItem messageBoardItemObj;
	GridLayoutGroup gld;
	string minutes;
	int change;

	/// <summary>
	/// Last text that ConvertManager.IsTypeOfMessageBoard accepted; it is restored when a change
	/// fails that check.
	/// </summary>
	string inputThing;

    /// <summary>
    /// Last text without UTF-16 surrogate characters; it is restored by OnInputFieldChanged.
    /// </summary>
    string middleInput;

	// Use this for initialization
	void Awake ()
	{
		inputSendMessage = GameUtility.FindDeepChild<InputField> (this.gameObject,"InputField_SendMessage");
		sendBtn =GameUtility.FindDeepChild (this.gameObject,"Button_Send").gameObject;
        gld = this.transform.FindChild("MiddleThing/MessageScrollRect/Viewport/Content").GetComponent<GridLayoutGroup> ();
        closeBtn = GameUtility.FindDeepChild(this.gameObject, "Button_Close").gameObject;
        inputSendMessage.onValueChanged.AddListener (OnChangeString);
		EventTriggerListener.OnClickAddListener (sendBtn, OnClickSendBtn);
		EventTriggerListener.OnClickAddListener (closeBtn,OnClickClose);
		instance = this;
        inputSendMessage.onValueChanged.AddListener(OnInputFieldChanged);
    }

    private void OnInputFieldChanged(string content)
    {
        // \p{Cs} matches surrogate code units, so characters outside the Basic Multilingual Plane,
        // such as most emoji, make the text revert to the last accepted value.
        if (!Regex.IsMatch(content, @"\p{Cs}"))
        {
            middleInput = content;
        }
        else
        {
            inputSendMessage.text = middleInput;
        }
        Debug.Log(Regex.IsMatch(content, @"\p{Cs}"));

    }

    void OnChangeString(string content)
	{
		// An emptied field returns here unchecked, so inputThing keeps its previous value.
		if (inputSendMessage.text.Length < 1) {
			return;
		}
		if (ConvertManager.IsTypeOfMessageBoard (content)) {
			inputThing = content;
		}
		else{
			inputSendMessage.text = inputThing;
		}
	}

	//留言板全量协议
	public void UpdateMessageBoard ()
	{
        Debug.Log("UpdateMessageBoard");
		messageBoardItemObj = UIResourceManager.GetInstance ().GetMessageBoardItem ();
		allMessageData = GamePlayData.GetInstance ().GetMessageBoardDataList ();
		// With no messages the method returns before any row is shown, hidden or resized.
		if (allMessageData.Count < 1) {
			return;
		}
		//按时间排序
		allMessageData.Sort ((MessageBoardData mbd1, MessageBoardData mbd2) => {
			// Comparing mbd2 to mbd1 sorts in descending order, so the largest oldTime comes
			// first.
			return mbd2.oldTime.CompareTo (mbd1.oldTime);
			});
		//协议长度大于item长度时候，生成item
		if (allMessageData.Count > allBoardDataItemList.Count) 
		{
			for (int w = allBoardDataItemList.Count; w < allMessageData.Count; w++) {
				GameObject go = GameObject.Instantiate (messageBoardItemObj.gameObject);
				go.transform.SetParent (gld.transform, false);
				go.transform.localScale = Vector3.one * 1;
				go.transform.localEulerAngles = Vector3.zero;
				allBoardDataItemList.Add (go.gameObject.GetComponent<MessageBoardItem> ());

			}
		}
		//生命周期item长度大于协议长度时候，数据隐藏
		else if (allMessageData.Count < allBoardDataItemList.Count) {
			Debug.Log (string.Empty +allMessageData.Count+ "               "+ allBoardDataItemList.Count);
			// For example, 5 rows and 3 messages hide rows 3 and 4, while rows 0 to 2 are refilled
			// below.
			for (int y = allMessageData.Count; y < allBoardDataItemList.Count; y++) {
				(allBoardDataItemList [y]).gameObject.SetActive (false);
			}
		}
       
		for (int e = 0; e < allMessageData.Count; e++) {
			allBoardDataItemList [e].gameObject.SetActive (true);
			allBoardDataItemList [e].Init (allMessageData [e]);
		}
         // Content height is cellSize.y plus spacing.y per message, plus 30, but never less than
         // the parent viewport height; with cell 100, spacing 10 and 4 messages it is 470.
         gld.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(this.transform.GetComponent<RectTransform>().sizeDelta.x, Mathf.Max(gld.cellSize.y * allMessageData.Count+ 30+ gld.spacing.y * allMessageData.Count,GameUtility.GetRectTransformSize(gld.transform.parent).y));
        // moveIn is set only by OnWindowEnable, so this offset applies only to the first refresh
        // after the window opens.
        if (moveIn) {
			    gld.transform.localPosition = new Vector2 (0, Screen.height*(-10));
			    Debug.Log ("Screen Height Is :\t" + Screen.height);
			    moveIn = false;
		    }

    }

	void OnClickSendBtn ()
	{
		AudioManager.instance.PlayEffect (SoundType.Button);
		// One guard covers both failures, and the inner check tells them apart by the horn count.
		if(inputSendMessage.text ==null||inputSendMessage.text ==string.Empty||GamePlayData.GetInstance().GetSmallHornNum() < 1)
		{
            if (GamePlayData.GetInstance().GetSmallHornNum() > 0)
            {
                GameUtility.GetInstance().CreateDoMoveTips("发送内容不能为空");
            }
            else
            {
                DataAnalysisHelper.ClickCostMoney("小喇叭不足");
                GameUtility.GetInstance().CreateDoMoveTips("小喇叭不足");
                // With no horns the shop opens even when the text is also empty.
                UIMainController.GetInstance().Push(UIType.Shop);
				UIWindowManager.GetInstance().GetWindow(UIType.Shop).gameObject.GetComponent<Shop>().Init(ShopItemType.Prop);
			}
            return;
		}
        DataAnalysisHelper.ClickCostMoney("点击发送留言");
        Debug.Log (inputSendMessage.text);
		KFSocketIOManager.getInstance().sendWorldBoardMeaasge(inputSendMessage.text);
		inputSendMessage.text = string.Empty;
	}

	void OnClickClose ()
	{
		AudioManager.instance.PlayEffect (SoundType.Button);
		UIMainController.GetInstance().Pop();
	}

	public override void OnWindowEnable ()
	{
		Debug.Log ("MessageBoardOnWindowEnable");
        moveIn = true;
        inputSendMessage.text = string.Empty;
        UpdateMessageBoard ();
	}

	void OnEnable ()
	{
		// The listener exists only while the object is enabled and is removed in OnDisable, so a
		// disabled board ignores updates.
		EventDispatcher.GetInstance ().GetEventManagerInstance.AddEventListener (
			"event_messageBoard_update", UpdateMessageBoard);
	}

	void OnDisable ()
	{
        Debug.Log("MessageBoard OnDisable Remove");
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener ("event_messageBoard_update", UpdateMessageBoard);
	}

	// Update is called once per frame
	void Update ()
	{
		
	}
}

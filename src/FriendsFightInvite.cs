/*
 * Shows a friend's fight invitation and carries out the player's answer. Init stores the inviter
 * and room, picks a game mode from the text of the room id and re-enables both buttons. Agreeing
 * sets that mode, sends the reply, switches to the matching screen and hands the room over to it.
 * Refusing sends a refusal code and closes the window.
 */
using UnityEngine;
using UnityEngine.UI;

public class FriendsFightInvite : UIBaseWindow {

	private Text titleTxt;
	private int friendID;
	private string friendName;
	private string roomId;
	private GameObject agreeBtn;
	private GameObject refuseBtn;
	private bool isTeamInvite;
	/// <summary>
	/// Chosen in Init from the room id and read again when the invite is accepted.
	/// </summary>
	private GameMode gamemode;

	private void Awake() {

		titleTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text_Title");
		agreeBtn = GameUtility.FindDeepChild(gameObject, "Button_Agree").gameObject;
		refuseBtn = GameUtility.FindDeepChild(gameObject, "Button_Refuse").gameObject;
		
		// Listeners are attached once here, so Init can run for many invites on the same window
		// without stacking handlers.
		EventTriggerListener.OnClickAddListener(agreeBtn, OnClickAgreeInvite);
		EventTriggerListener.OnClickAddListener(refuseBtn, OnClickRefuseInvite);
	}

	public void Init(int id, string name, string roomId) {
		isTeamInvite = false;
		friendID = id;
		friendName = name;
		this.roomId = roomId;
		// roomId must not be null. "team" is tested first, so an id containing both "team" and
		// "hunt" becomes teamFriend; an id with neither becomes singleFriend.
		if (roomId.Contains("team")) {
			isTeamInvite = true;
			gamemode = GameMode.teamFriend;
		} else if (roomId.Contains("hunt")) {
			gamemode = GameMode.huntFriend;
		} else {
			gamemode = GameMode.singleFriend;
		}

		// Agreeing disables both buttons, so Init turns them back on before the window shows
		// another invite.
		agreeBtn.GetComponent<Button>().enabled = true;
		refuseBtn.GetComponent<Button>().enabled = true;
		titleTxt.text = friendName;
	
	}

	public void OnClickAgreeInvite() {
		AudioManager.instance.PlayEffect(SoundType.Button);
		// Disabling both buttons stops a second click from sending the reply or pushing the
		// matching screen twice.
		agreeBtn.GetComponent<Button>().enabled = false;
		refuseBtn.GetComponent<Button>().enabled = false;

		GamePlayData.GetInstance().SetGameMode(gamemode);

		if(Role.instacne!=null){
			RoleManager.GetInstance ().RecoveryAllRole();
		}


		KFSocketIOManager.getInstance().sendArgeeRefusePromiseFightEvent(GamePlayData.GetInstance().PlayerName, friendID);
		// Off the main screen, the stack is popped back to it and Matching is pushed on top; on
		// the main screen, Matching replaces it.
		if(UIMainController.GetInstance().GetCurrentUIType() != UIType.MainInterface) {
			UIMainController.GetInstance().PopTo(UIType.MainInterface);
			UIMainController.GetInstance().Push(UIType.Matching);
		} else {
			UIMainController.GetInstance().Replace(UIType.Matching);
		}



		// The room id goes into the static field for the chosen mode, and the flag is set before
		// enterFriendRoom is called.
		if (gamemode == GameMode.teamFriend) {
			PhotonNetworkManager.friendTeamRoomId = roomId;
		} else if (gamemode == GameMode.huntFriend) {
			PhotonNetworkManager.friendHuntRoomId = roomId;
		} else {
			PhotonNetworkManager.friendSingleRoomId = roomId;
		}
		PhotonNetworkManager.FriendsFightInvite = true;
		UIWindowManager.GetInstance().GetWindow(UIType.Matching).GetComponent<Matching>().enterFriendRoom(isTeamInvite, gamemode);
	}

	public void OnClickRefuseInvite() {
		AudioManager.instance.PlayEffect(SoundType.Button);
		// The refusal carries the INTIATIVEREFUSE code, then the invite window is popped.
		KFSocketIOManager.getInstance().sendRefuseRefusePromiseFightEvent(GamePlayData.GetInstance().PlayerName, friendID, RefusePromiseFightCode.INTIATIVEREFUSE);
		UIMainController.GetInstance().Pop();	
	}
	
	void Update () {
	
	}
}

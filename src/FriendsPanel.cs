/*
 * Keeps one list row per friend, ordered and animated into place. OnUpdateFriendsList grows or
 * shrinks the row pool to the friend count, sorts the friend list, fills each row and resizes the
 * panel to fit. Update then slides each row every frame toward the slot for its index in itemList,
 * so the order of that list decides where rows end up.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendsPanel : MonoBehaviour {

	private List<FriendItem> itemList;
	/// <summary>
	/// Vertical spacing between rows, also used per row for the panel height.
	/// </summary>
	public float itemHeight = 70;

	/// <summary>
	/// Scales the Lerp factor in Update; higher values make rows settle faster.
	/// </summary>
	public float moveSpeed = 10;

	void Awake(){
		itemList = new List<FriendItem>();
	}

	/// <summary>
	/// Update all friends Info. 
	/// </summary>
	/// <param name="init"> If true, we will set the friendsPanel to initial postion. Else, we dont change the position.</param>
	/// <param name="inviteFriends"> If true, we will only set online friends to be interactive.</param>
	public void OnUpdateFriendsList(bool init = false, bool inviteFriends = false) {
		// This list is sorted in place further down.
		List<FriendData> friendList = FriendsManager.defaultManager.GetFriendsData().friendList;
		
		int friendsCount = friendList.Count;
		//Update friendItem.
		List<FriendItem> disabledItems = new List<FriendItem>();
		// Surplus rows are gathered first and removed afterwards, because removing inside this
		// indexed loop would shift the later rows.
		for (int i = friendsCount; i < itemList.Count; i++) {
			disabledItems.Add(itemList[i]);
		}
		foreach(FriendItem item in disabledItems) {
			itemList.Remove(item);
			Destroy(item.gameObject);
		}
		GameObject p = UIResourceManager.GetInstance().GetFriendsListItemPrefab();
		// Only the shortfall is instantiated; SetParent with false keeps the prefab's local
		// layout.
		for (int i = itemList.Count; i < friendsCount; i++) {
			GameObject item = (GameObject)Instantiate(p);
			item.transform.SetParent(transform, false);
			itemList.Add(item.transform.GetComponent<FriendItem>());
		}
		//Friend Order
		friendList.Sort((FriendData f1, FriendData f2) => {
			if(!f1.friend && f2.friend) {
				return -1;
			} else if(f1.friend && !f2.friend) {
				return 1;
			} else {
				if(f1.state == FriendState.Online && f2.state == FriendState.Offline) {
					return -1;
				} else if(f1.state == FriendState.Offline && f2.state == FriendState.Online) {
					return 1;
				} 
				return f1.id.CompareTo(f2.id);
			}
		});
		// Row i receives friendList[i], so the rows follow the sorted friend order.
		for (int i = 0; i < friendsCount; i++) {
			itemList[i].Init(friendList[i], inviteFriends);
		}
		// Rows are sorted by the same key on their own FriendData; this list order is what Update
		// uses for positions.
		itemList.Sort((FriendItem f1, FriendItem f2) => {
			if(!f1.FriendData.friend && f2.FriendData.friend) {
				return -1;
			} else if(f1.FriendData.friend && !f2.FriendData.friend) {
				return 1;
			} else {
				if(f1.FriendData.state == FriendState.Online && f2.FriendData.state == FriendState.Offline) {
					return -1;
				} else if(f1.FriendData.state == FriendState.Offline && f2.FriendData.state == FriendState.Online) {
					return 1;
				} 
				return f1.FriendData.id.CompareTo(f2.FriendData.id);
			}
		});
		// Height is the larger of rows times itemHeight and the parent's height: 10 rows at 70
		// against a 500 parent gives 700.
		GetComponent<RectTransform>().sizeDelta = 
			new Vector2(GetComponent<RectTransform>().sizeDelta.x, Mathf.Max(itemHeight * itemList.Count, GameUtility.GetRectTransformSize(transform.parent).y));
		if(init) {
			// Places the panel far below, for example y = -10800 on a 1080-pixel screen.
			transform.localPosition = new Vector2(0, Screen.height * -10);
			Debug.Log("Screen Height Is :\t" + Screen.height);
		}
	}

	void Update() {
		int n = 0;

		foreach(FriendItem item in itemList) {
			// Row n targets y = itemHeight * (-0.5 - n), so with 70 the first row aims at -35 and
			// the second at -105. At 60 frames per second with moveSpeed 10, each frame covers
			// about a sixth of the remaining gap.
			item.transform.localPosition = new Vector2(0,
			                                           Mathf.Lerp(item.transform.localPosition.y, itemHeight * (-0.5f - n), Time.deltaTime * moveSpeed));
			n++;
		}
	}
}

/*
 * Offers two buttons: one closes the window, the other closes it and opens the shop initialised
 * with ShopItemType.Diamond.
 */
using UnityEngine;

public class GiftFirst : UIBaseWindow {

    GameObject Close;
    GameObject Get;
    // Use this for initialization
    void Start () {
        Close = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
        Get = GameUtility.FindDeepChild(gameObject, "Get").gameObject;
        // Handlers are assigned once in Start, and assignment replaces any handler that was
        // already there.
        EventTriggerListener.Get(Close).onClick = (GameObject go, int pos) =>
        {
            UIMainController.GetInstance().Pop();
        };
        EventTriggerListener.Get(Get).onClick = (GameObject go, int pos) =>
        {
            // Popping before pushing leaves Shop where this window was; Init runs after Push on
            // the window fetched from UIWindowManager.
            UIMainController.GetInstance().Pop();
            UIMainController.GetInstance().Push(UIType.Shop);
            UIWindowManager.GetInstance().GetWindow(UIType.Shop).gameObject.GetComponent<Shop>().Init(ShopItemType.Diamond, false);
        };
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}

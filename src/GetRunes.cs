/*
 * Shows the rune count returned for a role and runs an optional callback once when the window is
 * closed.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class GetRunes : UIBaseWindow {
    private Image runeIcon;
    private GameObject sureBtn;
    private Text num;
    private Action action;

    // Use this for initialization
    void Awake () {
        runeIcon = GameUtility.FindDeepChild<Image>(gameObject, "Image_RuneIcon");
        sureBtn = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
        num = GameUtility.FindDeepChild<Text>(gameObject, "Text_Num");

        // The window is popped first, then the stored callback runs and is cleared so it fires
        // only once.
        EventTriggerListener.OnClickAddListener(sureBtn, () => {
            UIMainController.GetInstance().Pop();
            if(action != null)
            {
                action.Invoke();
                action = null;
            }
        });
    }

    public void Init(int roleId, Action action = null) {
        // roleId must be a key in AllRoleItem; the icon name is "Rune" followed by the role type.
        RoleItem item = RoleManager.GetInstance().AllRoleItem[roleId];
        runeIcon.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite("Rune" + item.roleInfo.roleType);
        num.text = "x" + item.roleInfo.rune_return;
        // A null argument leaves any earlier stored callback in place.
        if(action != null)
        {
            this.action = action;
        }
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}

/*
 * Confirm-quit dialog: init binds the Sure and Cancel children so Sure runs the caller's action
 * and then pops the top window, while Cancel only pops it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class AndroidDownQuit : UIBaseWindow
{
    private GameObject Cancel;
    private GameObject Sure;

    private void Start()
    {
    }

    private void Update()
    {
    }

    public void init(Action sureAction)
    {
        this.Sure = GameUtility.FindDeepChild(base.gameObject, "Sure").gameObject;
        this.Cancel = GameUtility.FindDeepChild(base.gameObject, "Cancel").gameObject;
        // init must run before any click; calling it again replaces both handlers.
        EventTriggerListener.Get(this.Sure).onClick = delegate (GameObject go_, int pos_) {
            sureAction();
            LoadingGame.loadingUIRootSpt.Pop(true);
        };
        EventTriggerListener.Get(this.Cancel).onClick = delegate (GameObject go_, int pos_) {
            LoadingGame.loadingUIRootSpt.Pop(true);
        };
    }
}

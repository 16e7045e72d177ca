/*
 * Awake stores a global instance that holds two multicast delegates. The setters add handlers with
 * += instead of replacing them. The getters return the combined delegate, which is null until a
 * handler has been added, for callers to invoke.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

public class NotifyManaget : MonoBehaviour {
    public static NotifyManaget notifyManaget;
    private Action startGameAction;
    private Action quitGameAction;

    void Awake()
    {
        notifyManaget = this;
    }

    public static NotifyManaget getInstance()
    {
        return notifyManaget;
    }

    public void setStartGameAction(Action action){
        startGameAction += action;
    }
    public void setQuitGameAction(Action action){
        quitGameAction += action;
    }

    public Action getStartGameAction(){
        return startGameAction;
    }
    public Action getQuitGameAction(){
        return quitGameAction;
    }

}

/*
 * Holds one player's AI view of what is nearby (a pursuer, lamster and angel player, plus ghost,
 * angel and prop objects), which outside code fills through the setters and reads back through the
 * getters. getNearHide is the only method that computes anything: it ignores the stored hide field
 * and picks a random hide spot from the shared map dictionary.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using Peekaboo;

public class PlayerAI
{
    Player nearPursuerPlayer;
    Player nearLamsterPlayer;
    Player nearAngelPlayer;
    GhostProp nearGhost;
    AngelProp nearAngel;
    PropBox nearProp;
    Hide hide;

    public PlayerAI()
    {
    }

    public Player getNearPursuerplayer()
    {
        return nearPursuerPlayer;
    }

    public void setNearPursuerPlayer(Player nearPursuerPlayer)
    {
        this.nearPursuerPlayer = nearPursuerPlayer;
    }

    public Player getNearLamsterPlayer()
    {
        return nearLamsterPlayer;
    }

    public void setNearLamsterPlayer(Player nearPlayer)
    {
        nearLamsterPlayer = nearPlayer;
    }

    public Player getNearAngelPlayer()
    {
        return nearAngelPlayer;
    }

    public void setNearAngelPlayer(Player nearPlayer)
    {
        nearAngelPlayer = nearPlayer;
    }

    public GhostProp getNearGhost()
    {
        return nearGhost;
    }

    public void setNearGhost(GhostProp ghostProp)
    {
        nearGhost = ghostProp;
    }

    public AngelProp getNearAngel()
    {
        return nearAngel;
    }

    public void setNearAngel(AngelProp angelProp)
    {
        nearAngel = angelProp;
    }

    public PropBox getPropBox()
    {
        return nearProp;
    }

    public void setNearProp(PropBox propBox)
    {
        nearProp = propBox;
    }

    public Hide getNearHide()
    {
        System.Random ran = new System.Random();
        // Next(0, Count) gives 0 to Count-1, so with three spots and index 2 the loop returns the
        // third enumerated spot's Hide component. On an empty dictionary index is 0, the loop
        // never runs and null is returned.
        int index = ran.Next(0, MapUtils.hideGoDic.Count);
        int count = 0;
        foreach (KeyValuePair<MapUtils.MapPos, GameObject> kvp in MapUtils.hideGoDic)
        {
            if (count == index)
            {
                return kvp.Value.gameObject.GetComponent<Hide>();
            }
            count++;
        }
        return null;
    }

    public void setNearHide(Hide hide)
    {
        this.hide = hide;
    }
}

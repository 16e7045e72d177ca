/*
 * Runs the local side's team panel, and mirrors the rival panel with the teams swapped. In team
 * modes, Start gathers TeamLightingNum children of Flash as markers and shows them unlit.
 * Otherwise it hides both Flash and this object's own Image. clearFlash resets the markers, plays
 * the effect tween and requests the left-side effect. About 1.5 seconds later it makes each living
 * right-team player run electricFlash. Cards added here always come from the team card prefab,
 * whatever the mode.
 */
using System.Collections.Generic;
using Peekaboo;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TeammateInfoSelf : MonoBehaviour
{
    private GameObject TeammateInfoPlayerBG;
    public GameObject flash;
    private GameObject effect;
    private DOTweenAnimation doTweenAnim;
    public List<GameObject> flashs = new List<GameObject>();
    void Start()
    {
        TeammateInfoPlayerBG = LoadResourceUtils.TeammateInfoPlayerBG;

        flash = transform.FindChild("Flash").gameObject;
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.team || GamePlayData.GetInstance().GetGameMode() == GameMode.teamFriend)
        {
            effect = flash.transform.FindChild("effect").gameObject;
            doTweenAnim = effect.GetComponent<DOTweenAnimation>();
            effect.SetActive(false);
            // GetChild(i) needs Flash to have at least TeamLightingNum children.
            for (int i = 0; i < GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].TeamLightingNum; i++)
            {
                flashs.Add(flash.transform.GetChild(i).gameObject);
                flash.transform.GetChild(i).gameObject.GetComponent<Image>().sprite = LoadResourceUtils.unFlash;
            }
        }
        else
        {
            flash.SetActive(false);
            gameObject.GetComponent<Image>().enabled = false;
        }
    }

    public void addFlash(int num)
    {
        // Counts from 1: num 1 lights flashs[0]. Values above the marker count do nothing.
        if (num <= flashs.Count)
        {
            flashs[num - 1].GetComponent<Image>().sprite = LoadResourceUtils.Flash;
        }
    }
    public void showDestory()
    {
        effect.SetActive(true);
        doTweenAnim.DORestart();
        // On completion the effect is reset to a 0.4 scale and hidden until the next showDestory.
        doTweenAnim.tween.OnComplete(() =>
        {
            effect.transform.localScale = new Vector3(0.4f, 0.4f, 0.4f);
            effect.SetActive(false);
        });
    }

    public void clearFlash()
    {
        foreach (GameObject item in flashs)
        {
            item.GetComponent<Image>().sprite = LoadResourceUtils.unFlash;
        }
        showDestory();
        GameUIManager.instance.showflashEffect(Team.left);
        // playerFlashEffect is called by its string name after 1.5 seconds, so the name must match
        // the method.
        Invoke("playerFlashEffect", 1.5f);
    }

    void playerFlashEffect()
    {
        foreach (var player in PlayerManager.getInstance().getPlayers())
        {
            // Only living right-team players get electricFlash. Null entries are skipped.
            if (player.Value != null && player.Value.getPlayerTeam() == Team.right && !player.Value.isDie)
            {
                player.Value.electricFlash();
            }
        }
    }

    public void addPlayerInfo(Player player)
    {
        TeammateInfoPlayerBG = LoadResourceUtils.TeammateInfoPlayerBG;
        GameObject playerInfo = GameObject.Instantiate(TeammateInfoPlayerBG);
        playerInfo.transform.SetParent(this.transform, false);
        // Index 0 places the new card first among this panel's children, before Flash and earlier
        // cards.
        playerInfo.transform.SetSiblingIndex(0);
        playerInfo.GetComponent<TeammatelPlayerInfo>().setPlayerInfo(player);
    }
}

/*
 * Runs the rival side's team panel: it builds player cards and tracks a row of lighting markers.
 * In team modes, Start collects the first TeamLightingNum children of the Flash object into flashs
 * and sets each one to the unlit sprite. In other modes it hides the Flash row. addFlash lights
 * one marker. clearFlash resets every marker, plays the effect tween and asks GameUIManager for
 * the right-side effect. About 1.5 seconds later it makes each living left-team player run
 * electricFlash.
 */
using System.Collections.Generic;
using Peekaboo;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TeammateInfoRival : MonoBehaviour
{
    private GameObject TeammateInfoPlayerBG;
    private GameObject flash;
    private GameObject effect;
    private DOTweenAnimation doTweenAnim;
    public List<GameObject> flashs = new List<GameObject>();
    void Start()
    {
        flash = transform.FindChild("Flash").gameObject;
        if (GamePlayData.GetInstance().GetGameMode() == GameMode.team || GamePlayData.GetInstance().GetGameMode() == GameMode.teamFriend)
        {
            effect = flash.transform.FindChild("effect").gameObject;
            doTweenAnim = effect.GetComponent<DOTweenAnimation>();
            effect.SetActive(false);
            // Flash must have at least TeamLightingNum children, otherwise GetChild throws partway
            // through Start.
            for (int i = 0 ; i < GamePlayData.GetInstance().gameData[GamePlayData.GetInstance().GetGameMode()].TeamLightingNum ; i++)
            {
                flashs.Add(flash.transform.GetChild(i).gameObject);
                flash.transform.GetChild(i).gameObject.GetComponent<Image>().sprite = LoadResourceUtils.unFlash;
            }
        }
        else
        {
            flash.SetActive(false);
        }
    }
    public void addFlash(int num)
    {
        // num counts from 1, so num 3 lights flashs[2]. A num above the number of collected
        // markers is ignored.
        if (num <= flashs.Count)
        {
            flashs[num - 1].GetComponent<Image>().sprite = LoadResourceUtils.Flash;
        }
    }
    public void showDestory()
    {
        effect.SetActive(true);
        doTweenAnim.DORestart();
        // When the tween finishes, the effect goes back to a uniform 0.4 scale and is hidden
        // again.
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
        GameUIManager.instance.showflashEffect(Team.right);
        // The call goes by name string, so renaming playerFlashEffect would silently drop this
        // delayed step.
        Invoke("playerFlashEffect", 1.5f);
    }

    void playerFlashEffect()
    {
        foreach (KeyValuePair<int, Player> fd in PlayerManager.getInstance().getPlayers())
        {
            // Empty entries and dead players are skipped, so only living left-team players flash.
            if (fd.Value != null && fd.Value.getPlayerTeam() == Team.left && !fd.Value.isDie)
            {
                fd.Value.electricFlash();
            }
        }
    }
    public void addPlayerInfo(Player player)
    {
        switch (GamePlayData.GetInstance().GetGameMode())
        {
            case GameMode.single:
            case GameMode.singleFriend:
                TeammateInfoPlayerBG = LoadResourceUtils.SinglemateInfoPlayerBGRival;
                break;
            case GameMode.team:
            case GameMode.teamFriend:
                TeammateInfoPlayerBG = LoadResourceUtils.TeammateInfoPlayerBGRival;
                break;
        }
        GameObject playerInfo = GameObject.Instantiate(TeammateInfoPlayerBG);
        playerInfo.transform.SetParent(this.transform, false);
        // As sibling index 0, the card sits before Flash and any earlier cards in the hierarchy
        // order that UI layout and drawing follow.
        playerInfo.transform.SetSiblingIndex(0);
        playerInfo.GetComponent<TeammatelPlayerInfo>().setPlayerInfo(player);
    }
}

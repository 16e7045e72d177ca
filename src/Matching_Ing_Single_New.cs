/*
 * Drives the player slots of a matching panel through three stages. Init finds one slot per player
 * of the mode and shows each as waiting. UpdateWaitingSuccessItem2 fills the slots with the
 * matched players and starts game loading. UpdateGameLoadingStep then passes each player's loading
 * step to the slot holding that player's photon id. Slots are found by child name and cached in
 * allWaitingEnemyItemSuccess, which later calls reuse, and subclasses change the mode and team
 * flag through the two virtual properties.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 个人模式匹配中的面板：等待中的对手位（问号），匹配成功后显示所有玩家，再开始加载游戏，显示各玩家的加载进度
/// </summary>
public class Matching_Ing_Single_New : MonoBehaviour
{
    /// <summary>
    /// Filled by findItems in slot order, so index i holds the child named WaitingEnemyItemSuccess
    /// plus i; UpdateGameLoadingStep only reaches slots already in this list.
    /// </summary>
    public List<WaitingEnemyItemSuccess> allWaitingEnemyItemSuccess = new List<WaitingEnemyItemSuccess>();

    /// <summary>
    /// Key into gameMatchData that sets the slot count, so overriding it changes how many slots
    /// findItems looks up.
    /// </summary>
    protected virtual GameMode itemsMode
    {
        get
        {
            return GameMode.single;
        }
    }

    /// <summary>
    /// Passed to MatchingendAnimation once matching succeeds.
    /// </summary>
    protected virtual bool isTeam
    {
        get
        {
            return false;
        }
    }

    /// <summary>
    /// 找到每个玩家的位置（一局的人数）
    /// </summary>
    protected void findItems()
    {
        // The slot count comes from the mode's match settings; for example, PlayerNum 4 looks up
        // WaitingEnemyItemSuccess0 through WaitingEnemyItemSuccess3.
        int playerNum = GamePlayData.GetInstance().gameMatchData[itemsMode].PlayerNum;
        // Clearing first stops a repeated call from adding the same slots twice.
        allWaitingEnemyItemSuccess.Clear();
        for (int i = 0; i < playerNum; i++)
        {
            Transform item = GameUtility.FindDeepChild(gameObject, "WaitingEnemyItemSuccess" + i);
            allWaitingEnemyItemSuccess.Add(item.GetComponent<WaitingEnemyItemSuccess>());
        }
    }

    /// <summary>
    /// 开始匹配：所有位置显示等待中
    /// </summary>
    public void Init()
    {
        findItems();
        foreach (WaitingEnemyItemSuccess item in allWaitingEnemyItemSuccess)
        {
            item.gameObject.SetActive(true);
            // Resetting to zero drops the id left from a previous match, so UpdateGameLoadingStep
            // no longer routes that old player's steps to this slot.
            item.photondId = 0;
            item.InitWithoutFriendData();
            item.ShowQuestiongMark();
        }
    }

    /// <summary>
    /// 匹配成功：显示所有玩家，然后加载游戏
    /// </summary>
    public void UpdateWaitingSuccessItem2(List<FriendData> friendDatas)
    {
        // Re-scans only when there are more players than cached slots, for example if Init never
        // ran; the new scan is still capped at PlayerNum.
        if (allWaitingEnemyItemSuccess.Count < friendDatas.Count)
        {
            findItems();
        }
        // Slots past the end of the player list are hidden; with 4 slots and 3 players, slot 3
        // becomes inactive.
        for (int i = 0; i < allWaitingEnemyItemSuccess.Count; i++)
        {
            WaitingEnemyItemSuccess item = allWaitingEnemyItemSuccess[i];
            if (i < friendDatas.Count)
            {
                item.gameObject.SetActive(true);
                item.photondId = friendDatas[i].photonId;
                item.Init(friendDatas[i], false, true);
                // The local player is recognised by account id, and this picks a different frame
                // sprite for that slot.
                bool isSelf = friendDatas[i].id == GamePlayData.GetInstance().PlayerID;
                GameUtility.FindDeepChild<Image>(item.gameObject, "Image_WaitingEnemy_Frame").sprite = UIResourceManager.GetInstance().GetMatchingItemFrame(isSelf);
            }
            else
            {
                item.gameObject.SetActive(false);
            }
        }
        // The end animation and the loading start are each skipped without error when their object
        // is absent.
        if (Matching_InGame.instance != null)
        {
            Matching_InGame.instance.MatchingendAnimation(isTeam);
        }
        StartGameLoading startGameLoading = FindObjectOfType<StartGameLoading>();
        if (startGameLoading != null)
        {
            startGameLoading.StartLoadGameThings();
        }
    }

    /// <summary>
    /// 各玩家的加载进度（photonId -> 步骤）
    /// </summary>
    public void UpdateGameLoadingStep(Dictionary<int, int> loadingStep)
    {
        foreach (WaitingEnemyItemSuccess item in allWaitingEnemyItemSuccess)
        {
            int step;
            // Hidden slots, and players with no entry in the dictionary, keep the step they last
            // showed.
            if (item.gameObject.activeSelf && loadingStep.TryGetValue(item.photondId, out step))
            {
                item.UpdateGameLoadingStep(step);
            }
        }
    }
}

/*
 * A reward popup that shows granted coins, diamonds, roles and knapsack items one page per close
 * click, then grants the roles when it closes. Init stores the pending rewards and calls
 * OnClickSureBtn, which draws the first page that still has content. Each later click on Close
 * calls it again and moves to the next page, in the order coins, diamonds, roles, items, extra
 * roles. When nothing is left, the window pops, the roles are added to the player and the callback
 * runs. Every page reuses one pool of cloned item views under a grid parent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityImage = UnityEngine.UI.Image;
using UnityText = UnityEngine.UI.Text;

public class KtPlayReward : UIBaseWindow
{
    GameObject Close;
    GameObject ktrewardItem;
    Transform itemParent;
    /// <summary>
    /// Pending coin and diamond amounts; each is set to zero once its page is shown, so the next
    /// click moves past it.
    /// </summary>
    int add_Coin;
    int add_Diamond;
    List<int> addRoleList;
    SortedList knapsackItemToNum;
    float itemParentSizeX;
    float perItemSize;
    float needPosition;
    float size;
    GameObject Effect;
    float duration;
    float width;
    float sizeY;
    Action callBack;
    ArrayList extroleList;
    /// <summary>
    /// These flags mark the role and extra-role pages as shown, because their lists are not cleared
    /// after display.
    /// </summary>
    bool isExtroleList;
    bool isAddRoleList;
    /// <summary>
    /// Makes sure showAddRoleRunes runs its grant loop at most once for each time the window
    /// closes.
    /// </summary>
    bool isAddRoleRunesShown;
    /// <summary>
    /// Pool of cloned item views. It only grows, and each page hides or reuses the existing
    /// entries.
    /// </summary>
    List<GameObject> rewardShowItem = new List<GameObject>();
    private void Awake()
    {
        Close = GameUtility.FindDeepChild(gameObject, "Close").gameObject;
        ktrewardItem = GameUtility.FindDeepChild(gameObject, "KtPlayReward").gameObject;
        itemParent = GameUtility.FindDeepChild(gameObject, "KtPlayRewardContent");
        itemParentSizeX = itemParent.transform.parent.GetComponent<RectTransform>().sizeDelta.x;
        // The width one grid cell takes along a row: its cell width plus the horizontal spacing.
        perItemSize = itemParent.GetComponent<UnityEngine.UI.GridLayoutGroup>().cellSize.x + itemParent.GetComponent<UnityEngine.UI.GridLayoutGroup>().spacing.x;
        Effect = GameUtility.FindDeepChild(gameObject, "Effect").gameObject;
        // The effect object is captured here but only turned on when a page is drawn.
        duration = Effect.GetComponent<ParticleSystem>().duration;
        Effect.SetActive(false);
        width = itemParent.GetComponent<RectTransform>().sizeDelta.x;
        sizeY = itemParent.GetComponent<UnityEngine.UI.GridLayoutGroup>().cellSize.y;
        // The Close button is the only way forward: every click shows the next page or closes the
        // window.
        EventTriggerListener.OnClickAddListener(Close, OnClickSureBtn);
    }
    /// <summary>
    /// This overload clears extroleList, so a list left by an earlier call through the other
    /// overload is not shown again.
    /// </summary>
    public void Init(int add_coin,int add_diamond,List<int> roleList, SortedList knapsackitemTonum,Action callBack = null)
    {
        isAddRoleList = false;
        isExtroleList = false;
        this.extroleList = null;
        this.add_Coin = add_coin;
        this.add_Diamond = add_diamond;
        this.addRoleList = roleList;
        this.knapsackItemToNum = knapsackitemTonum;
        this.callBack = callBack;
        // The pending rewards must be stored before this call, because it picks the first page
        // from them.
        OnClickSureBtn();
    }
    public void Init(int add_coin, int add_diamond, List<int> roleList, SortedList knapsackitemTonum, ArrayList extroleList, Action callBack = null)
    {
        isAddRoleList = false;
        isExtroleList = false;
        this.add_Coin = add_coin;
        this.add_Diamond = add_diamond;
        this.addRoleList = roleList;
        this.knapsackItemToNum = knapsackitemTonum;
        this.callBack = callBack;
        this.extroleList = extroleList;
        OnClickSureBtn();
    }
    void OnClickSureBtn()
    {
        needPosition = 0f;
        if (add_Coin>0)
        {
            DealCoinShow(add_Coin);
            add_Coin = 0;
            return;
        }
        if (add_Diamond>0)
        {
            DealDiamondShow(add_Diamond);
            add_Diamond = 0;
            return;
        }
        // addRoleList is read without a null check, so callers must pass a list, which may be
        // empty.
        if (addRoleList.Count>0 && !isAddRoleList)
        {
            DealRoleShow(addRoleList);
            isAddRoleList = true;
            return;
        }
        // The knapsack page ends by clearing this list, so it is shown only once.
        if (knapsackItemToNum.Count>0)
        {
            DealShowKnapsackItem(knapsackItemToNum);
            return;
        }
        if (extroleList!=null && extroleList.Count>0 && !isExtroleList)
        {
            DealRoleShow(extroleList);
            isExtroleList = true;
            return;
        }
        // All pages are done, so the popup closes before the roles are granted.
        UIMainController.GetInstance().Pop();
        // The guard is reset here so the grant loop in showAddRoleRunes can run again for this
        // close.
        isAddRoleRunesShown = false;
        if (extroleList!=null)
        {
            foreach (var item in extroleList)
            {
                // The elements of extroleList must be boxed ints, or this cast throws.
                int roleId = (int)item;
                if (!GamePlayData.GetInstance().GetOwnRoleList().Contains(roleId))
                {
                    GamePlayData.GetInstance().AddNewHaveRole(roleId);
                    // A visible role is rebuilt so that the newly owned role shows up.
                    if (Role.instacne != null && Role.instacne.gameObject.activeSelf)
                    {
                        RoleManager.GetInstance().RecoveryAllRole();
                        Role.instacne.Init(1, false);
                    }
                    showAddRoleRunes();
                }
                else
                {
                    // A role the player already owns opens the GetRunes window, and the main role
                    // list is granted only after that window calls back.
                    UIMainController.GetInstance().Push(UIType.GetRunes);
                    UIWindowManager.GetInstance().GetWindow(UIType.GetRunes).GetComponent<GetRunes>().Init(roleId, delegate
                    {
                        showAddRoleRunes();
                    });
                }
            }
        }
        // With no extra roles there is no GetRunes callback to wait for, so the main role list is
        // granted at once.
        if (extroleList == null || (extroleList!=null&&extroleList.Count==0))
        {
            showAddRoleRunes();
        }
        if (callBack!=null)
        {
            callBack();
        }
    }
    void showAddRoleRunes()
    {
        // This guard exists because several GetRunes callbacks, or the direct call, can reach this
        // method during one close.
        if (isAddRoleRunesShown)
        {
            return;
        }
        isAddRoleRunesShown = true;
        foreach (var item in addRoleList)
        {
            int roleId = item;
            if (!GamePlayData.GetInstance().GetOwnRoleList().Contains(roleId))
            {
                GamePlayData.GetInstance().AddNewHaveRole(roleId);
                if (Role.instacne != null && Role.instacne.gameObject.activeSelf)
                {
                    RoleManager.GetInstance().RecoveryAllRole();
                    Role.instacne.Init(1, false);
                }
            }
            else
            {
                // As with extra roles, an owned role opens GetRunes instead, here with no
                // follow-up callback.
                UIMainController.GetInstance().Push(UIType.GetRunes);
                UIWindowManager.GetInstance().GetWindow(UIType.GetRunes).GetComponent<GetRunes>().Init(roleId, null);
            }
        }
    }
    void DealCoinShow(int coinShowNum)
    {
        // A single reward uses the fixed 260 height, the same as a page with three or fewer
        // entries.
        itemParent.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 260);
        Close.gameObject.SetActive(false);
        Effect.gameObject.SetActive(false);
        // The first time, the pool is empty and one view is cloned. Later, every view is hidden
        // and slot 0 is reused.
        if (rewardShowItem.Count > 0)
        {
            foreach (var item in rewardShowItem)
            {
                item.gameObject.SetActive(false);
            }
        }
        else
        {
            InstantiateKtRewardItem();
        }
        GameObject item1 = rewardShowItem[0];
        Sprite sprite = UIResourceManager.GetInstance().GetDailyTaskItemSprite("coin");
        Effect.gameObject.SetActive(true);
        Close.gameObject.SetActive(true);
        ShowInfo(item1, sprite, coinShowNum);
    }
    void DealDiamondShow(int addDiamond)
    {
        itemParent.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 260);
        Close.gameObject.SetActive(false);
        Effect.gameObject.SetActive(false);
        if (rewardShowItem.Count > 0)
        {
            foreach (var item in rewardShowItem)
            {
                item.gameObject.SetActive(false);
            }
        }
        else
        {
            InstantiateKtRewardItem();
        }
        GameObject item1 = rewardShowItem[0];
        Sprite sprite = UIResourceManager.GetInstance().GetDailyTaskItemSprite("diamond");
        Effect.gameObject.SetActive(true);
        Close.gameObject.SetActive(true);
        ShowInfo(item1, sprite, addDiamond);
    }
    /// <summary>
    /// The content height grows by one cell height for each row of three. For 7 roles, 7 % 3 = 1,
    /// so there are 7 / 3 + 1 = 3 rows and the height is sizeY * 3. Three or fewer roles use 260.
    /// </summary>
    void DealRoleShow(List<int> roleLists)
    {
        if (roleLists.Count>3)
        {
            itemParent.GetComponent<RectTransform>().sizeDelta = new Vector2(width, sizeY * (roleLists.Count % 3 == 0 ? roleLists.Count / 3 : roleLists.Count / 3 + 1));
        }
        else
        {
            itemParent.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 260);
        }
        Close.gameObject.SetActive(false);
        Effect.gameObject.SetActive(false);
        // The pool is grown to one view per role. Views already in the pool stay as they were, and
        // ShowInfo turns on each slot it fills.
        if (rewardShowItem.Count >= roleLists.Count)
        {
            foreach (var item in rewardShowItem)
            {
                item.gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = rewardShowItem.Count; i < roleLists.Count; i++)
            {
                InstantiateKtRewardItem();
            }
        }
        rewardShowItem[0].gameObject.SetActive(false);
        Effect.gameObject.SetActive(true);
        Close.gameObject.SetActive(true);
        int i1 = 0;
        foreach (var item in roleLists)
        {
            RoleInfo player = GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(item);
            Sprite sprite = UIResourceManager.GetInstance().GetRoleSprite(player.name);
            // Passing 0 as the count makes ShowInfo show the role's display name instead of an
            // amount.
            ShowInfo(rewardShowItem[i1], sprite, 0, player.human_name, true);
            i1++;
        }
    }
    /// <summary>
    /// Same layout as the List overload, except that each element is cast from a boxed int.
    /// </summary>
    void DealRoleShow(ArrayList roleLists)
    {
        if (roleLists.Count > 3)
        {
            itemParent.GetComponent<RectTransform>().sizeDelta = new Vector2(width, sizeY * (roleLists.Count % 3 == 0 ? roleLists.Count / 3 : roleLists.Count / 3 + 1));
        }
        else
        {
            itemParent.GetComponent<RectTransform>().sizeDelta = new Vector2(width, 260);
        }
        Close.gameObject.SetActive(false);
        Effect.gameObject.SetActive(false);
        if (rewardShowItem.Count >= roleLists.Count)
        {
            foreach (var item in rewardShowItem)
            {
                item.gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = rewardShowItem.Count; i < roleLists.Count; i++)
            {
                InstantiateKtRewardItem();
            }
        }
        rewardShowItem[0].gameObject.SetActive(false);
        Effect.gameObject.SetActive(true);
        Close.gameObject.SetActive(true);
        int i1 = 0;
        foreach (var item in roleLists)
        {
            RoleInfo player = GamePlayData.GetInstance().getSelectedRolePlayerInfoByID((int)item);
            Sprite sprite = UIResourceManager.GetInstance().GetRoleSprite(player.name);
            ShowInfo(rewardShowItem[i1], sprite, 0, player.human_name, true);
            i1++;
        }
    }
    /// <summary>
    /// The keys are item ids and the values are counts. Each key is mapped through
    /// GetPropGetItemToId to a shop entry, whose iconString picks the sprite.
    /// </summary>
    void DealShowKnapsackItem(SortedList showInfos)
    {
        if (showInfos.Count>3)
        {
            // Row count is rounded up the same way as on the role pages. For example, 4 items give
            // 2 rows.
            itemParent.GetComponent<RectTransform>().sizeDelta = new Vector2(width,sizeY*(showInfos.Count%3==0 ? showInfos.Count/3 : showInfos.Count/3+1));
        }
        else
        {
            itemParent.GetComponent<RectTransform>().sizeDelta = new Vector2(width,260);
        }
        Close.gameObject.SetActive(false);
        if (rewardShowItem.Count>= showInfos.Count)
        {
            foreach (var item in rewardShowItem)
            {
                item.gameObject.SetActive(false);
            }
        }
        else
        {
            for (int i = rewardShowItem.Count; i < showInfos.Count;i++)
            {
                InstantiateKtRewardItem();
            }
        }
        rewardShowItem[0].gameObject.SetActive(false);
        Effect.gameObject.SetActive(true);
        Close.gameObject.SetActive(true);
        int i1 = 0;
        Dictionary<int, int> propGettemToId = GamePlayData.GetInstance().GetPropGetItemToId();
        Dictionary<int, ShopBuyFromServerInfo> shopBuyFromServerInfoDic = GamePlayData.GetInstance().ShopBuyFromServerInfoDic;
        for (int i = 0; i < showInfos.Count;i++)
        {
            // A key that is missing from either dictionary throws KeyNotFoundException here.
            Sprite sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite(shopBuyFromServerInfoDic[propGettemToId[(int)showInfos.GetKey(i)]].iconString);
            ShowInfo(rewardShowItem[i1], sprite, (int)showInfos.GetByIndex(i));
            i1++;
        }
        // Total row width of the shown items, for example 5 items give 5 * perItemSize.
        size = perItemSize * showInfos.Count;
        Debug.LogError("奖励清除");
        knapsackItemToNum.Clear();
    }
    /// <summary>
    /// The template is cloned under the grid parent. Passing false keeps the template's local
    /// layout instead of its world position, and the clone starts hidden until ShowInfo fills it.
    /// </summary>
    void InstantiateKtRewardItem()
    {
        GameObject item = Instantiate(ktrewardItem);
        item.transform.SetParent(itemParent.transform, false);
        item.transform.localScale = Vector3.one;
        item.transform.localEulerAngles = new Vector2(0, 0);
        item.gameObject.SetActive(false);
        rewardShowItem.Add(item);
    }
    /// <summary>
    /// Role entries use the IconRole image and other entries use Icon. A positive count is shown as
    /// "x" plus the number, so 50 shows x50. Otherwise the name is shown.
    /// </summary>
    void ShowInfo(GameObject go,Sprite sprite,int num,string name=" ",bool isRole=false)
    {
        go.gameObject.SetActive(true);
        GameObject iconRole = go.transform.FindChild("IconRole").gameObject;
        GameObject icon = go.transform.FindChild("Icon").gameObject;
        if (isRole)
        {
            iconRole.gameObject.SetActive(true);
            icon.gameObject.SetActive(false);
            iconRole.GetComponent<UnityImage>().sprite = sprite;
        }
        else
        {
            iconRole.gameObject.SetActive(false);
            icon.gameObject.SetActive(true);
            icon.GetComponent<UnityImage>().sprite = sprite;
        }
        if(num > 0)
            go.transform.FindChild("num").GetComponent<UnityText>().text = "x" + num + "";
        else
            go.transform.FindChild("num").GetComponent<UnityText>().text = name +"";
    }
}

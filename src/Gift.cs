/*
 * Fills a reward window with either a shop item's name and icon or a role's name and animated
 * skeleton, then binds the confirm button to the caller's callback. initRole looks up its child
 * objects on every call instead of in Start. ChangeRoleModel swaps the skeleton asset and skin on
 * the Player_Self object.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Spine.Unity;
public class Gift : UIBaseWindow {

    Image Image_RewardCoin;
    Text Text_SuccessRoleName;
    GameObject Button_BuySccess;
    SkeletonAnimation player_Self;
    SkeletonDataAsset dataAsset;
    /// <summary>
    /// Empty until a role is shown; passed on as the skin to apply.
    /// </summary>
    string skinName = string.Empty;
    void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void initRole(Action action, int propType, int roleID = -1)
    {
        Image_RewardCoin = GameUtility.FindDeepChild(gameObject, "Image_RewardCoin").GetComponent<Image>();
        Text_SuccessRoleName = GameUtility.FindDeepChild(gameObject, "Text-SuccessRoleName").GetComponent<Text>();
        Button_BuySccess = GameUtility.FindDeepChild(gameObject, "Button-BuySccess").gameObject;
        player_Self = GameUtility.FindDeepChild<SkeletonAnimation>(gameObject, "Player_Self");


        // The default roleID of -1 selects the item branch and hides the skeleton.
        if (roleID == -1)
        {
            Image_RewardCoin.enabled = true;
            player_Self.gameObject.SetActive(false);

            // Each handled propType reads one fixed entry: 121 and 101 from
            // ShopBuyFromServerInfoDic, 122 to 124 from GetAllShopItemInfo_Box. Any other value
            // leaves the name and icon as they were.
            switch (propType)
            {
                case 121:
                    Text_SuccessRoleName.text = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[16].name;
                    Image_RewardCoin.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite(
                        GamePlayData.GetInstance().ShopBuyFromServerInfoDic[16].iconString);
                    break;
                case 122:
                    Text_SuccessRoleName.text = GamePlayData.GetInstance().GetAllShopItemInfo_Box()[17].name;
                    Image_RewardCoin.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite(
                        GamePlayData.GetInstance().GetAllShopItemInfo_Box()[17].iconString);
                    break;
                case 123:
                    Text_SuccessRoleName.text = GamePlayData.GetInstance().GetAllShopItemInfo_Box()[18].name;
                    Image_RewardCoin.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite(
                        GamePlayData.GetInstance().GetAllShopItemInfo_Box()[18].iconString);
                    break;
                case 124:
                    Text_SuccessRoleName.text = GamePlayData.GetInstance().GetAllShopItemInfo_Box()[19].name;
                    Image_RewardCoin.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite(
                        GamePlayData.GetInstance().GetAllShopItemInfo_Box()[19].iconString);
                    break;
                case 101:
                    Text_SuccessRoleName.text = GamePlayData.GetInstance().ShopBuyFromServerInfoDic[1].name;
                    Image_RewardCoin.sprite = UIResourceManager.GetInstance().GetKnapsackItemSprite(
                        GamePlayData.GetInstance().ShopBuyFromServerInfoDic[1].iconString);
                    break;
            }
        }
        else
        {
            // The role branch hides the coin image and shows the skeleton instead.
            Image_RewardCoin.enabled = false;

            Text_SuccessRoleName.text = GamePlayData.GetInstance().getSelectedRolePlayerInfoByID(roleID).human_name;
            // Both the skeleton asset and the skin are looked up by the role's roleInfo.name, so
            // roleID must be a key in AllRoleItem.
            dataAsset = UIResourceManager.GetInstance().GetRoleSkeletonDataAsset(RoleManager.GetInstance().
                AllRoleItem[roleID].roleInfo.name);
            skinName = UIResourceManager.GetInstance().GetRoleSkeletonDataAssetSkinName(RoleManager.GetInstance().
                AllRoleItem[roleID].roleInfo.name);
            player_Self.gameObject.SetActive(true);
            ChangeRoleModel(dataAsset, skinName);

        }
        

       // Plain assignment replaces any earlier handler, so calling initRole again leaves exactly
       // one callback on the button.
       EventTriggerListener.Get(Button_BuySccess).onClick = (GameObject go, int pos) =>
        {
            action();
        };
      


    }

    /// <summary>
    /// Stores the asset, rebuilds the skeleton from it with Initialize(true), then applies the skin
    /// so the rebuild does not discard it, and finally sets the PlayerInUI index to 1.
    /// </summary>
    public void ChangeRoleModel(SkeletonDataAsset dataAssetw,string skinName = "") {

        dataAsset = dataAssetw;
        player_Self.skeletonDataAsset = dataAsset;
        player_Self.Initialize(true);
        player_Self.GetComponent<PlayerInUI>().ChangePlayersSkin(skinName);

        player_Self.GetComponent<PlayerInUI>().index = 1;
    }

}

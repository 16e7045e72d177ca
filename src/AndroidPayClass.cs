/*
 * Looks up a payment point for a diamond shop item. When a payment is requested, it logs the
 * request and fires the shared instance's failure callback. OnAndroidPayClick fires no other
 * callback.
 */
using System;
using UnityEngine;

/// <summary>
/// 安卓支付（人民币购买钻石）
/// 这里没有安卓支付渠道：每笔订单都回答支付失败（buyFaliedCallBack），不会支付成功
/// </summary>
public class AndroidPayClass
{
    public static AndroidPayClass instance = new AndroidPayClass();

    public Action buySuccessCallBack;   // 支付成功
    public Action buyExitCallBack;      // 玩家退出支付界面
    public Action buyFaliedCallBack;    // 支付失败

    /// <summary>
    /// 商店钻石商品的计费点，不能用人民币购买的商品返回-1
    /// </summary>
    public static int GetAndroidPayPoint(int shopItemId)
    {
        ShopItemInfo info;
        // The item's ID is returned only when the item is in the diamond shop table and costs RMB;
        // an unknown ID or any other cost type gives -1.
        if (GamePlayData.GetInstance().GetAllShopItemInfo_Diamond().TryGetValue(shopItemId, out info) && info.costType == ShopItemType.RMB)
        {
            return info.ID;
        }
        return -1;
    }

    /// <summary>
    /// 按计费点发起支付
    /// </summary>
    public static void OnAndroidPayClick(int payPoint)
    {
        Debug.Log("AndroidPay: 计费点 " + payPoint + " 无支付渠道，支付失败");
        if (instance.buyFaliedCallBack != null)
        {
            instance.buyFaliedCallBack();
        }
    }
}

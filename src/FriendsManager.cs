/*
 * Client-side copy of the friend list and pending requests. GetFriends posts to the server; on
 * success DealFriendList decodes the JSON into a fresh FriendsData, swaps it in and raises
 * event_FriendList_Update. Friends and requests share one list and are told apart by the friend
 * flag, and the count and lookup methods scan that list. The instance is created on first access.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using BrareRa;
using UnityEngine;

/// <summary>
/// 好友管理：好友列表与好友请求（服务器 /api/friend/list 下发：fls 好友，sls 请求加我为好友的玩家），查找玩家
/// 列表变化时派发 event_FriendList_Update
/// </summary>
public class FriendsManager
{
    private static FriendsManager manager;

    public static FriendsManager defaultManager
    {
        get
        {
            if (manager == null)
            {
                manager = new FriendsManager();
            }
            return manager;
        }
    }

    private FriendsData friendsData = new FriendsData();

    /// <summary>
    /// 从服务器取好友列表；showShield 为玩家点击时显示HTTP屏蔽界面。500 成功
    /// </summary>
    public void GetFriends(ResponseCallback callback, bool showShield)
    {
        HttpHelper.Post("/api/friend/list", null, r_data =>
        {
            // The callback runs for every response code. On 500 it runs after the list has been
            // replaced, so it sees fresh data.
            if (r_data.code == 500)
            {
                DealFriendList((string)r_data.data["friends"]);
            }
            if (callback != null)
            {
                callback(r_data);
            }
        }, showShield);
    }

    /// <summary>
    /// 解析好友列表json {"fls":[好友], "sls":[请求]}，替换本地列表并派发 event_FriendList_Update
    /// </summary>
    private void DealFriendList(string json)
    {
        Hashtable list = JSON.JsonDecode(json) as Hashtable;
        FriendsData newData = new FriendsData();
        // If the JSON does not decode to an object, the list becomes empty and the update event
        // still fires.
        if (list != null)
        {
            AddFriends(newData, list["fls"] as ArrayList, true);
            AddFriends(newData, list["sls"] as ArrayList, false);
        }
        // Swapping in a fully built object means readers never see a half-filled list.
        friendsData = newData;
        EventDispatcher.GetInstance().GetEventManagerInstance.TriggerEvent("event_FriendList_Update");
    }

    private void AddFriends(FriendsData data, ArrayList list, bool isFriend)
    {
        if (list == null)
        {
            return;
        }
        foreach (object item in list)
        {
            // Entries that are not objects are skipped without notice.
            Hashtable d = item as Hashtable;
            if (d == null)
            {
                continue;
            }
            FriendData fd = new FriendData();
            fd.friend = isFriend;
            fd.id = ToInt(d["id"]);
            fd.name = d["nn"] as string;
            // Any integer is cast, so 2 becomes Ingame. A missing state reads as 0, Offline.
            fd.state = (FriendState)ToInt(d["state"]);
            // A missing or non-string country or region becomes an empty string, while name can
            // stay null.
            fd.country = d["country"] as string ?? string.Empty;
            fd.region = d["region"] as string ?? string.Empty;
            fd.selectedRoleId = ToInt(d["rid"]);
            fd.level = ToInt(d["level"]);
            fd.ladderID = ToInt(d["ldid"]);
            fd.ladderStarNum = ToInt(d["ldst"]);
            data.friendList.Add(fd);
        }
    }

    private static int ToInt(object value)
    {
        // Convert.ToInt32 accepts boxed numbers and numeric strings. Doubles are rounded to the
        // nearest integer, with ties going to the even value.
        return value == null ? 0 : Convert.ToInt32(value);
    }

    /// <summary>
    /// 按昵称查找玩家：508 找到（id），509 没有该玩家
    /// </summary>
    public void LookingForFriend(string nickName, ResponseCallback callback)
    {
        Hashtable param = new Hashtable();
        param["nn"] = nickName;
        // The raw response goes straight to the caller's callback, so the caller handles 508 and
        // 509.
        HttpHelper.Post("/api/friend/search", param, callback);
    }

    public FriendsData GetFriendsData()
    {
        return friendsData;
    }

    /// <summary>
    /// 好友数（不含请求）
    /// </summary>
    public int GetFriendsTotalNum()
    {
        int num = 0;
        foreach (FriendData item in friendsData.friendList)
        {
            if (item.friend)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// 在线（含游戏中）的好友数
    /// </summary>
    public int GetFriendsOnlineNum()
    {
        int num = 0;
        foreach (FriendData item in friendsData.friendList)
        {
            if (item.friend && item.state != FriendState.Offline)
            {
                num++;
            }
        }
        return num;
    }

    /// <summary>
    /// 收到的好友请求数
    /// </summary>
    public int GetFriendsRequestNum()
    {
        int num = 0;
        foreach (FriendData item in friendsData.friendList)
        {
            // Requests are the entries from sls, which are marked with friend set to false.
            if (!item.friend)
            {
                num++;
            }
        }
        return num;
    }

    public bool GetIsFriend(string nickName)
    {
        foreach (FriendData item in friendsData.friendList)
        {
            // Pending requests never count as friends, even with a matching name.
            if (item.friend && item.name == nickName)
            {
                return true;
            }
        }
        return false;
    }

    public bool GetIsFriend(int playerId)
    {
        foreach (FriendData item in friendsData.friendList)
        {
            if (item.friend && item.id == playerId)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 切换账号时清空
    /// </summary>
    public void Clear()
    {
        // Replaces the data without raising the update event.
        friendsData = new FriendsData();
    }
}

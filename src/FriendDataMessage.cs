/*
 * Plain data holders for friend entries: one record per player with name, id and relation status,
 * and a container holding two lists of such records.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendDataMessage {

    public string nn;//姓名
    public int id;//id
    public int status;//对方状态 0不能添加好友 1已请求 2现在可以添加 3 已经是好友
    public string region;
    public string country;
    public int rid;
    public string level;
    public int ldid;
    public int ldst;
}

public class FriendDataList
{
    public List<FriendDataMessage> sls;
    public List<FriendDataMessage> fls; 
}

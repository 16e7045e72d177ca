/*
 * Persists the game's local settings and account data through Unity's PlayerPrefs, reached through
 * one lazily created instance. Private overloads wrap PlayerPrefs for int, float and string
 * values, and a second set passes strings through Utils.Encrypt and Utils.Decrypt with the
 * argument 2 before storing or after reading. Public Set and Get pairs each fix a key, sometimes
 * with a player id or index appended, so a value is read back only by the getter that builds the
 * same key. Getters return their default when a key has never been written.
 */
using UnityEngine;
using BrareRa;


public class ArchiveData 
{

    /// <summary>
    /// Created on the first GetInstance call and reused after that; the class holds no other state,
    /// so any instance reads and writes the same PlayerPrefs keys.
    /// </summary>
    private static ArchiveData instance = null;
	
    public static ArchiveData GetInstance()
    {
        if (instance == null)
        {
            instance = new ArchiveData();
        }
        return instance;
    }

#region 私有通用方法
    /// <summary>
    /// 设置本地int类型存档数据
    /// </summary>
    /// <param name="key">接收数据的key</param>
    /// <param name="value">接收的int类型值</param>
    private void SetLocalArchiveData(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }
    /// <summary>
    /// 设置本地float类型存档数据
    /// </summary>
    /// <param name="key">接收数据的key</param>
    /// <param name="value">接收的float类型值</param>
    private void SetLocalArchiveData(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }
    /// <summary>
    /// 设置本地string类型存档数据
    /// </summary>
    /// <param name="key">接收数据的key</param>
    /// <param name="value">接收的string类型值</param>
    private void SetLocalArchiveData(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }

    /// <summary>
    /// 得到本地int类型存档数据
    /// </summary>
    /// <param name="key">接收数据的key</param>
    /// <param name="defaultValue">未找到key返回的默认数据</param>
    /// <returns></returns>
    private int GetLocalArchiveData(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }
    /// <summary>
    /// 得到本地float类型存档数据
    /// </summary>
    /// <param name="key">接收数据的key</param>
    /// <param name="defaultValue">未找到key返回的默认数据</param>
    /// <returns></returns>
    private float GetLocalArchiveData(string key, float defaultValue)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }
    /// <summary>
    /// 得到本地string类型存档数据
    /// </summary>
    /// <param name="key">接收数据的key</param>
    /// <param name="defaultValue">未找到key返回的默认数据</param>
    /// <returns></returns>
    private string GetLocalArchiveData(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(key, defaultValue);
    }

    /// <summary>
    /// 解密获取string类型存档数据
    /// </summary>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    private string GetValueForKeyDecrypt(string key, string defaultValue)
    {
        // When the stored text, or the default returned for a missing key, is null or empty, it is
        // returned without going through Utils.Decrypt.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString(key, defaultValue)))
        {
            return PlayerPrefs.GetString(key, defaultValue);
        }
        return Utils.Decrypt(PlayerPrefs.GetString(key, defaultValue), 2);
    }
    /// <summary>
    /// 解密获取int类型存档数据
    /// </summary>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    private int GetValueForKeyDecrypt(string key, int defaultValue)
    {
        // The stored text is decrypted and then parsed; int.Parse throws FormatException when the
        // decrypted text is not a whole number, for example when the key holds a value written
        // with SetLocalArchiveData instead of SetValueForKeyEncrypt.
        return int.Parse(Utils.Decrypt(PlayerPrefs.GetString(key, defaultValue.ToString()),2));
    }
    /// <summary>
    /// 解密获取float类型存档数据
    /// </summary>
    /// <param name="key"></param>
    /// <param name="defaultValue"></param>
    /// <returns></returns>
    private float GetValueForKeyDecrypt(string key, float defaultValue)
    {
        // float.Parse throws FormatException in the same cases as the int overload.
        return float.Parse(Utils.Decrypt(PlayerPrefs.GetString(key, defaultValue.ToString()),2));
    }

    /// <summary>
    /// 加密设置本地存储数据
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    private void SetValueForKeyEncrypt(string key, string value)
    {
        // Every encrypted value is kept as a string, including ints and floats, so it must be read
        // back with a GetValueForKeyDecrypt overload and not with GetLocalArchiveData.
        PlayerPrefs.SetString(key, Utils.Encrypt(value, 2));
    }
    /// <summary>
    /// 加密设置本地存储数据
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    private void SetValueForKeyEncrypt(string key, int value)
    {
        // For example, 42 is stored as the encryption of the text "42".
        PlayerPrefs.SetString(key, Utils.Encrypt(value.ToString(), 2));
    }
    /// <summary>
    /// 加密设置本地存储数据
    /// </summary>
    /// <param name="key"></param>
    /// <param name="value"></param>
    private void SetValueForKeyEncrypt(string key, float value)
    {
        PlayerPrefs.SetString(key, Utils.Encrypt(value.ToString(), 2));
    }
    /// <summary>
    /// 删除指定key值
    /// </summary>
    /// <param name="key"></param>
    private void DeleteValueForKey(string key)
    {
        PlayerPrefs.DeleteKey(key);
    }

    /// <summary>
    /// 删除PlayerPrefs保存数据
    /// </summary>
    /// <param name="userName"></param>
    private void DeletePrefsValue(string userName)
    {
        PlayerPrefs.DeleteKey(userName);
    }
#endregion
    /// <summary>
    /// 设置游客账号存档
    /// </summary>
    public void SetTouristPlayer(string userName)
    {
        // Stored under one fixed key, so a new tourist name replaces the earlier one.
        SetLocalArchiveData("TouristPlayer", userName);
    }
    /// <summary>
    /// 游客账号
    /// </summary>
    /// <returns></returns>
    public string GetTouristPlayerName()
    {
        return GetLocalArchiveData("TouristPlayer", string.Empty);
    }
    /// <summary>
    /// 设置或者获取点击队伍模式按钮情况
    /// </summary>
    /// <param name="playerId"></param>
    public void SetIsClickTeamBtn(int playerId)
    {
        // Within this class only the value 1 is written, so the getter returns 1 once the button
        // was clicked for that player and -1 otherwise; the id is appended to the key, so playerId
        // 7 uses "ClickTeamBtn7".
        SetLocalArchiveData("ClickTeamBtn" + playerId, (int)1);
    }
    public int GetIsClickTeamBtn(int playerId)
    {
        return GetLocalArchiveData("ClickTeamBtn" + playerId,-1);
    }

    /// <summary>
    /// 设置或者获取点击单机模式情况
    /// </summary>
    /// <param name="playerId"></param>
    public void SetIsClickSingleBtn(int playerId)
    {
        // Same rule as the team flag: 1 once set, -1 before, with the player id appended to the
        // key.
        SetLocalArchiveData("ClickSingleBtn" + playerId, (int)1);
    }
    public int GetIsClickSingleBtn(int playerId)
    {
        return GetLocalArchiveData("ClickSingleBtn" + playerId,-1);
    }

    /// <summary>
    /// 是否点击抓鬼模式按钮
    /// </summary>
    /// <param name="playerId"></param>
    public void SetIsClickHuntBtn( int playerId)
    {
        // Same 1 or -1 rule, keyed per player id.
        SetLocalArchiveData("ClickHuntBtn" + playerId, (int)1);
    }
    public int GetIsClickHuntBtn(int playerId)
    {
        return GetLocalArchiveData("ClickHuntBtn" + playerId, -1);
    }

    /// <summary>
    /// 设置玩家登录名
    /// </summary>
    /// <param name="userName"></param>
    public void SetPlayerName(int index, string userName)
    {
        // The index is appended to the key, so index 0 uses "USER0", and several login names can
        // be kept side by side.
        SetLocalArchiveData("USER" + index, userName);
    }
    public string GetPlayerName(int index)
    {
        return GetLocalArchiveData("USER" + index, string.Empty);
    }
    /// <summary>
    /// 设置默认玩家
    /// </summary>
    public void SetDefaultPlayerName(string userName)
    {
        SetLocalArchiveData("DefaultPlayeer", userName);
    }
    /// <summary>
    /// 得到默认的玩家
    /// </summary>
    /// <returns></returns>
    public string GetDefaultplayerName()
    {
        return GetLocalArchiveData("DefaultPlayeer", string.Empty);
    }
    /// <summary>
    /// 设置玩家密码
    /// </summary>
    public void SetPlayerPassword(string userName, string passWord)
    {
        // The encrypted password is stored under the user name itself as the key; DeleteKeysValue
        // with the same name removes this entry.
        SetValueForKeyEncrypt(userName, passWord);
    }
    public string GetPlayerPassword(string userName)
    {
        // Returns an empty string when no password was saved for that name.
        return GetValueForKeyDecrypt(userName,string.Empty);
    }

    /// <summary>
    /// 设置音乐状态
    /// </summary>
    public void SetMusicTypeIsOn(string musicType,int isOn)
    {
        // musicType is used directly as the key; the getter returns -1 until a value has been
        // stored.
        SetLocalArchiveData(musicType, isOn);
    }
    public int GetMusicTypeIsOn(string musicType)
    {
        return GetLocalArchiveData(musicType,-1);
    }

    /// <summary>
    /// 设置多久时间内刷新一次排行数据
    /// </summary>
    /// <param name="timeStep">多久时间</param>
    public void SetTimeStepForRank(int timeStep)
    {
        SetLocalArchiveData("TimeStepForRank", timeStep);
    }
    public int GetTimeStepForRank()
    {
        // Returns 0 when no refresh interval has been stored.
        return GetLocalArchiveData("TimeStepForRank", 0);
    }

    /// <summary>
    /// 设置排行标题
    /// </summary>
    /// <param name="content"></param>
    public void SetTitleForRank(string content)
    {
        SetLocalArchiveData("TitleForRank", content);
    }
    public string GetTitleForRank()
    {
        // Unlike the other string getters, this one falls back to a non-empty display title when
        // the key is missing.
        return GetLocalArchiveData("TitleForRank", "排行榜");
    }

    /// <summary>
    /// 设置通关排行信息
    /// </summary>
    /// <param name="info"></param>
    public void SetRankInfo(string info)
    {
        SetLocalArchiveData("RANK_INFO_FOR_PEEKABOO", info);
    }
    public string GetRankInfo()
    {
        return GetLocalArchiveData("RANK_INFO_FOR_PEEKABOO", string.Empty);
    }


    public string GetAnnouncement()
    {
        return GetLocalArchiveData("ANNOUNCEMENT", string.Empty);
    }
    public void SetAnnouncement(string content)
    {
        SetLocalArchiveData("ANNOUNCEMENT", content);
    }

    public int GetAnnouncementVersion()
    {
        // Returns version 0 when no announcement version has been stored.
        return GetLocalArchiveData("ANNOVERSION", 0);
    }
    public void SetAnnouncementVersion(int version)
    {
        SetLocalArchiveData("ANNOVERSION", version);
    }
    //设置有限后台运行时间
    public void SetRunInBackGroundTime(string time)
    {
        SetLocalArchiveData("RUNINBACKGROUNDTIME", time);
    }
    public string GetRunInBackGroundTime()
    {
        return GetLocalArchiveData("RUNINBACKGROUNDTIME", string.Empty);
    }
    /// <summary>
    /// 获取邀请好友数据
    /// </summary>
    /// <returns></returns>
    public string GetInviteKey()
    {
        return GetLocalArchiveData("INVITEVALUE", string.Empty);
    }
    public void SetInviteKey(string inviteValue)
    {
        SetLocalArchiveData("INVITEVALUE", inviteValue);
    }

    /// <summary>
    /// Removes the key named by userName, which is the key SetPlayerPassword writes.
    /// </summary>
    public void DeleteKeysValue(string userName)
    {
        DeletePrefsValue(userName);
    }
}

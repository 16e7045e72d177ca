/*
 * Gathers shared game helpers: delayed callbacks run as coroutines, hierarchy searches, UI
 * graying, rank scoring, epoch seconds, MD5 hex digests and a disk cache for announcement images.
 * Init must run first, because it publishes this component as the static instance and loads the
 * VersionCode asset that the address, game id, version and channel helpers read. The instance
 * coroutine helpers run on this component, so they end if it is destroyed or its GameObject is
 * deactivated. Announcement images go from a name-to-URL map through either the local PNG cache or
 * an HTTP download into GamePlayData and allListSprite, and downloads are written back to the
 * cache.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using System.Text;
using System.Security.Cryptography;
using System.Linq;
using UnityEngine.UI;

public class GameUtility : MonoBehaviour
{
    private static GameUtility ist;
    /// <summary>
    /// Loaded only by Init; the static helpers that read it throw a NullReferenceException if Init
    /// has not run.
    /// </summary>
    private static VersionCode versionCode;
    /// <summary>
    /// Receives every sprite built from an announcement texture, whether it was read from the cache
    /// or downloaded; the code here only ever adds to it.
    /// </summary>
    public List<Sprite> allListSprite = new List<Sprite>();
    /// <summary>
    /// Generation counter raised by stopAllDelayTimeChangeSkin; a pending skin-change callback runs
    /// only if this value is unchanged since it was scheduled.
    /// </summary>
    private int changeSkinStops;

    /// <summary>
    /// Returns null before Init has run and again after OnDestroy clears the field.
    /// </summary>
    public static GameUtility GetInstance()
    {
        return ist;
    }

    void Awake()
    {
    }

    public void Init()
    {
        ist = this;

        versionCode = Resources.Load<VersionCode>("Config/VersionCode");
    }

    void OnDestroy()
    {
        ist = null;
    }
    /// <summary>
    /// Returns the Coroutine so the caller can stop it with StopCoroutine; the generic overload
    /// below gives no handle back.
    /// </summary>
    public Coroutine DelayTime(float time, System.Action callBack)
    {
        return StartCoroutine(DelayTimeCoroutine(time, callBack));
    }

    public void DelayTime<T>(float time, Action<T> callBack, T arg1)
    {
        StartCoroutine(DelayTimeCoroutine(time, callBack, arg1));
    }

    public void stopAllDelayTimeChangeSkin()
    {
        StopCoroutine("DelayTimechangeSkinCoroutine");
        changeSkinStops++;
    }

    public void DelayTimeChangeSkin(float time, System.Action callBack)
    {
        StartCoroutine(DelayTimechangeSkinCoroutine(time, callBack));
    }

    public static VersionCode VersionCode
    {
        get
        {
            return versionCode;
        }
    }

    private IEnumerator DelayTimechangeSkinCoroutine(float time, System.Action callBack)
    {
        // Example: scheduled while the counter is 2, then a stop call raises it to 3, so after the
        // wait 2 != 3 and the callback is skipped; delays scheduled after the stop capture 3 and
        // still fire.
        int stops = changeSkinStops;
        // WaitForSeconds uses scaled time, so with Time.timeScale at 0 the callback does not fire.
        yield return new WaitForSeconds(time);

        if (callBack != null && stops == changeSkinStops)
        {
            callBack();
        }
    }

    IEnumerator DelayTimeCoroutine(float time, System.Action callBack)
    {
        yield return new WaitForSeconds(time);

        if (callBack != null)
        {
            callBack();
        }
    }

    IEnumerator DelayTimeCoroutine<T>(float time, System.Action<T> callBack, T arg1)
    {
        yield return new WaitForSeconds(time);

        if (callBack != null)
        {
            callBack(arg1);
        }
    }

    /// <summary>
    /// 获取Rect 的size
    /// </summary>
    /// <param name="tf"></param>
    /// <returns></returns>
    public static Vector2 GetRectTransformSize(Transform tf)
    {
        // The object must have a RectTransform, otherwise rectTf is null and the next line throws;
        // the values are the rect's width and height.
        RectTransform rectTf = tf.GetComponent<RectTransform>();
        return new Vector2()
        {
            x = rectTf.rect.xMax - rectTf.rect.xMin
            ,
            y = rectTf.rect.yMax - rectTf.rect.yMin
        };
    }
    /// <summary>
    /// 获取Socket的IP与Port地址合集
    /// </summary>
    /// <returns></returns>
    public static string getSocketAdress()
    {
        if (versionCode.localVersionEnable)
        {
            // Local builds use localHttpAdress as the base, others use BrareRa.Utils.HTTP_ADDRESS;
            // both get the socket.io path appended.
            return VersionCode.localHttpAdress + "/socket.io/";
        }
        else
        {
            return BrareRa.Utils.HTTP_ADDRESS + "/socket.io/";
        }
    }

    public static bool LocalVesrionEnable()
    {
        return versionCode.localVersionEnable;
    }
    #region main fun
    public static string GetGameId()
    {
        // Appending string.Empty turns GameId into its string form whatever its declared type.
        return VersionCode.GameId + string.Empty;
    }

    public static string GetVersionCode()
    {
        return versionCode.versionCode;
    }

    /// <summary>
    /// 获取Android 数眼渠道号
    /// </summary>
    /// <returns></returns>
    public static string GetPlatformChannelID()
    {
        string channel = "DataEye_Channel_For_Track";

        // Local builds skip the Java call and return the fixed channel string above.
        if (LocalVesrionEnable())
        {
            return channel;
        }
        string ret = string.Empty;

        //获取当前安卓平台
        Debug.Log("获取当前安卓平台");
        // Goes through the JNI bridge to the running activity and calls its GetPlatformChannelID
        // method; AndroidJavaClass only works in an Android player, so on other platforms this
        // path needs localVersionEnable set.
        AndroidJavaClass jc = new AndroidJavaClass("com.dallero.game.peekaboo.UnityPlayerActivity");
        AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity");
        ret = jo.Call<string>("GetPlatformChannelID");

        return ret;
    }

    /// <summary>
    /// 深层次  查找孩子
    /// </summary>
    /// <param name="target_parent">传 this.gameObject 或其他父节点对象</param>
    /// <param name="childName">子节点名字</param>
    /// <returns></returns>
    public static Transform FindDeepChild(GameObject target_parent, string childName)
    {
        Transform child = null;
        // Transform.Find looks only at direct children, or at a slash-separated path. On a miss,
        // the search descends depth-first in child order and returns the first hit. So a match
        // deep under the first child wins over a direct child of the second child.
        child = target_parent.transform.Find(childName);

        if (child == null)
        {
            foreach (Transform item in target_parent.transform)
            {
                child = FindDeepChild(item.gameObject, childName);

                if (child != null)
                {
                    return child;
                }
            }
        }
        return child;
    }
    /// <summary>
    /// 深层次  查找组件
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="target_parent"></param>
    /// <param name="childName"></param>
    /// <returns></returns>
    public static T FindDeepChild<T>(GameObject target_parent, string childName) where T : Component
    {
        Transform child = FindDeepChild(target_parent, childName);
        if (child != null)
        {
            // Returns null when the named object exists but has no T component.
            return child.GetComponent<T>();
        }
        return null;
    }

    /// <summary>
    /// 删除目标下所有子节点
    /// </summary>
    /// <param name="tf"></param>
    public static void DeleteAll(Transform tf)
    {
        // Destroy only takes effect at the end of the frame, so the children are gathered first
        // and then destroyed from a fixed list.
        List<GameObject> cacheList = new List<GameObject>();
        for (int i = 0; i < tf.childCount; i++)
        {
            cacheList.Add(tf.GetChild(i).gameObject);
        }

        foreach (var go in cacheList)
        {
            GameObject.Destroy(go);
        }
    }
    #region 灰化功能
    public void SetGray(Image targetImg)
    {
        // Loaded from Resources on every call; SetWhite undoes it by clearing the material back to
        // the UI default.
        Material mat = Resources.Load<Material>("shade/GrayscaleMaterialBg");
        targetImg.material = mat;
    }

    public void SetWhite(Image targetImg)
    {
        targetImg.material = null;
    }
    #endregion

    /// <summary>
    /// 计算段位
    /// </summary>
    /// <param name="rankNumber"></param>
    /// <param name="gamemode"></param>
    /// <returns></returns>
    public int CalRankResult(int rankNumber, GameMode gamemode)
    {
        int ID = 0;
        switch (gamemode)
        {
            case GameMode.single:
                // Takes the first entry, in dictionary enumeration order, whose pm_range is above
                // rankNumber. Example: ranges 100, 250 and 500 under keys 0 to 2 with ids 1 to 3:
                // a rankNumber of 300 first fails 100 and 250, then matches 500, giving id 3.
                foreach (var realrankinfo in GamePlayData.GetInstance().RankInfoDic.Values)
                {
                    if (rankNumber < realrankinfo.pm_range)
                    {
                        ID = realrankinfo.id;
                        break;
                    }
                }

                // The dictionary is indexed by Count - 1, so keys must run from 0 upward. A score
                // at or above the last range, such as 600 in the example, gets the id Count, which
                // is 3 there.
                if (rankNumber >= GamePlayData.GetInstance().RankInfoDic[GamePlayData.GetInstance().RankInfoDic.Count - 1].pm_range)
                {
                    ID = GamePlayData.GetInstance().RankInfoDic.Count;
                }
                break;
            case GameMode.team:
                // Team mode follows the same rule but compares against tm_range.
                foreach (var realrankinfo in GamePlayData.GetInstance().RankInfoDic.Values)
                {
                    if (rankNumber < realrankinfo.tm_range)
                    {
                        ID = realrankinfo.id;
                        break;
                    }
                }
                if (rankNumber >= GamePlayData.GetInstance().RankInfoDic[GamePlayData.GetInstance().RankInfoDic.Count - 1].tm_range)
                {
                    ID = GamePlayData.GetInstance().RankInfoDic.Count;
                }
                break;
        }
        // Any other game mode returns 0.
        return ID;
    }

    /// <summary>
    /// RankNumber 计算公式
    /// </summary>
    /// <param name="time"></param>
    /// <param name="boxNumber"></param>
    /// <param name="energyNumber"></param>
    /// <param name="hp"></param>
    /// <returns></returns>
    public int CalRankNumber(float time, int boxNumber, int energyNumber, float hp)
    {
        // A negative hp is clamped to 0, so a lost fight adds nothing instead of lowering the
        // score.
        if (hp < 0)
        {
            hp = 0;
        }

        int rankNumber = 0;

        // Adding 0.5 before the int cast rounds non-negative results to the nearest integer.
        // Example: time 10, 3 boxes, 4 energy and hp -2 give 15.85*2 + 15 + 8 + 0 + 0.5 = 55.2,
        // which becomes 55.
        rankNumber = (int)(Math.Pow(time, 1.2f) * 2 + boxNumber * 5 + energyNumber * 2 + hp * 10 + 0.5f);


        Debug.Log(string.Format("  Time is: {0} boxNumber IS: {1}  energyNumber Is : {2} hp Is :{3}  RankNumber Is:{4}", time, boxNumber, energyNumber, hp, rankNumber));
        return rankNumber;
    }

    public int CalRankNumber(float time, int boxNumber, int energyNumber, float hp, int lightingNumer, int retriveFriendTime, int deadTimes, int result)
    {
        if (hp < 0)
        {
            hp = 0;
        }

        // A win multiplies the lighting term by 1.5 and anything else by 0.5; each death divides
        // that term further.
        float winBonus = result == 1 ? 1.5f : 0.5f;
        int rankNumber = 0;
        // Example: lighting 2, one rescue, one death and a win give 2*10*2*(1.5/2) = 30, plus 3
        // boxes*2, 4 energy and hp 1*5, plus 0.5, for 45.5, which becomes 45.
        rankNumber = (int)(lightingNumer * 10 * (retriveFriendTime + 1) * (winBonus / (deadTimes + 1)) + boxNumber * 2 + energyNumber + hp * 5 + 0.5f);
        return rankNumber;
    }

    /// <summary>
    /// 创建 
    /// </summary>
    /// <param name="content"></param>
    public void CreateDoMoveTips(string content)
    {
        // The tip object is created without a parent; DoMoveTips.Init receives the text.
        GameObject tipsObj = Instantiate(UIResourceManager.GetInstance().GetDoMoveTipsObj());
        tipsObj.GetComponent<DoMoveTips>().Init(content);
    }
    /// <summary>
    /// 测量 datetime 的时间是多久 方法
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public static int ConvertDateTimeInt(System.DateTime time)
    {
        // The result is the whole number of seconds between time and 1970-01-01 converted to local
        // time; the fraction is cut off by the int cast.
        System.DateTime startTime = TimeZone.CurrentTimeZone.ToLocalTime(new System.DateTime(1970, 1, 1));

        int t = (int)(time - startTime).TotalSeconds;
        return t;
    }


    /// <summary>
    /// 生成 已有item  通过将现有数量与物体列表数量对比 注意单位 要一致 不过注意  item 与 instantiate都为 GameObject   不要传GameObject.transform 不然会出问题
    /// </summary>
    /// <typeparam name="U"></typeparam>
    /// <typeparam name="V"></typeparam>
    /// <param name="itemList"></param>
    /// <param name="dataList"></param>
    /// <param name="instantiateTarget"></param>
    /// <param name="targetParent"></param>
    public void CreateAndHideSpareItem<U, V>(List<U> itemList, List<V> dataList, GameObject instantiateTarget, Transform targetParent) where U : MonoBehaviour
    {
        // Grows or trims a pool to match the data. Example: 3 items and 5 data entries create 2
        // new items; 5 items and 2 data entries hide indices 2 to 4. Items below dataList.Count
        // keep their current active state.
        int beforeCount = itemList.Count;

        if (dataList.Count > beforeCount)
        {
            for (int i = beforeCount; i < dataList.Count; i++)
            {
                GameObject spawnObj = Instantiate(instantiateTarget.gameObject) as GameObject;
                // SetParent with false keeps the prefab's local layout, and scale and rotation are
                // then reset.
                spawnObj.transform.SetParent(targetParent.transform, false);
                spawnObj.transform.localScale = Vector3.one;
                spawnObj.transform.localEulerAngles = Vector3.zero;
                spawnObj.gameObject.SetActive(true);
                itemList.Add(spawnObj.gameObject.GetComponent<U>());
            }
        }
        else if (dataList.Count < itemList.Count)
        {
            Debug.Log(string.Empty + dataList.Count + "               " + dataList.Count);
            for (int i = dataList.Count; i < itemList.Count; i++)
            {
                itemList[i].gameObject.SetActive(false);
            }
        }
    }






    /// <summary>
    /// 加载 公告图片 
    /// </summary>
    /// <param name="announcementImageList"></param>
    public void LoadAnnouncementTextures(Dictionary<string, string> announcementImageList)
    {
        StartCoroutine(LoadAllTexture(announcementImageList));
    }

    private IEnumerator LoadAllTexture(Dictionary<string, string> announcementImageList)
    {
        // Keys are image names and values are URLs; every load is started at once and none is
        // awaited.
        foreach (var item in announcementImageList)
        {
            LoadTexture(item.Value, item.Key);
        }
        yield return 0;
    }

    private void LoadTexture(string url, string textureName)
    {
        string path = string.Empty;
        // A cached PNG under persistentDataPath takes priority over the network.
        path = Application.persistentDataPath + "/PeekabooAnnouncementIcon/" + textureName + ".png";
        if (File.Exists(path))
        {
            StartCoroutine(LoadTextureFromLocal(textureName));
        }
        else
        {
            StartCoroutine(LoadTextureFromHTTP(url, textureName));
        }
    }

    private IEnumerator LoadTextureFromHTTP(string url, string textureName)
    {
        WWW www = new WWW(url);

        yield return www;
        // A failed request adds nothing and is not retried.
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            Texture2D tt = www.texture;
            Sprite sprite = Sprite.Create(tt, new Rect(0, 0, tt.width, tt.height), new Vector2(0.5f, 0.5f));
            allListSprite.Add(sprite);
            GamePlayData.GetInstance().AddAnnouncementSprite(textureName, sprite);
            // Re-encodes the download as PNG so the next call finds it in the cache.
            ChangeTextureIntoBytes(tt, textureName);
        }
    }

    private void ChangeTextureIntoBytes(Texture2D targetTexture, string textureName)
    {
        byte[] _bytes = targetTexture.EncodeToPNG();
        if (!File.Exists(Application.persistentDataPath + "/PeekabooAnnouncementIcon"))
        {
            // CreateDirectory does nothing if the folder already exists.
            Directory.CreateDirectory(Application.persistentDataPath + "/PeekabooAnnouncementIcon");
        }
        File.WriteAllBytes(Application.persistentDataPath + "/PeekabooAnnouncementIcon/" + textureName + ".png", _bytes);
    }

    public void DeleteLoaclAnnouncementIconMessage()
    {
        if (Directory.Exists(Application.persistentDataPath + "/PeekabooAnnouncementIcon"))
        {
            // Deletes the whole cache folder recursively, so later loads download every image
            // again.
            Directory.Delete(Application.persistentDataPath + "/PeekabooAnnouncementIcon", true);
        }
    }

    private IEnumerator LoadTextureFromLocal(string textureName)
    {
        string url = string.Empty;
        // The cached file is read through WWW using a file URL, so the local and HTTP paths share
        // one loader.
        url = "file:///" + Application.persistentDataPath + "/PeekabooAnnouncementIcon/" + textureName + ".png";
        WWW www = new WWW(url);

        yield return www;
        if (www != null && string.IsNullOrEmpty(www.error))
        {
            Texture2D tt = www.texture;
            Sprite sprite = Sprite.Create(tt, new Rect(0, 0, tt.width, tt.height), new Vector2(0.5f, 0.5f));
            allListSprite.Add(sprite);
            GamePlayData.GetInstance().AddAnnouncementSprite(textureName, sprite);
        }
    }

    /// <summary>
    /// md 5 加密(使用这个)
    /// </summary>
    /// <returns></returns>
    public static string GetMd5Hash(string input)
    {
        if (input == null)
        {
            // A null input gives null, while an empty string is hashed like any other.
            return null;
        }
        MD5 md5 = System.Security.Cryptography.MD5.Create();
        //将字符串转换成字节数组  
        byte[] fromData = System.Text.Encoding.UTF8.GetBytes(input);

        //字节为单位加密，返回加密后的字节数组  
        byte[] targetData = md5.ComputeHash(fromData);

        //将字节类型的数组转换为字符类型的数组  
        StringBuilder byte2String = new StringBuilder();
        for (int i = 0; i < targetData.Length; i++)
        {
            // Each of the 16 digest bytes becomes two lowercase hex digits, giving a 32-character
            // string.
            byte2String.Append(targetData[i].ToString("x2"));
        }
        return byte2String.ToString();//返回加密后的字符串  
    }
    #endregion

}

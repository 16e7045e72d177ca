/*
 * Scrolls one announcement at a time from the right edge leftwards. SetAnnouncement copies the
 * list and sorts it, and ShowAnnouncement places the current entry at the right edge. Update moves
 * the entry left each frame and wraps to the next entry once it has fully left. Pause and Resume
 * only toggle the flag that Update checks.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 大厅顶部的滚动公告（GamePlayData.GetRollAnnouncementList）：公告按优先级依次从右向左滚过，循环播放；
/// 大厅被盖住时暂停（MainInterface.OnWindowExit），回到大厅继续（OnWindowEnter）
/// </summary>
public class RollAnnouncement : MonoBehaviour
{
    //滚动速度（像素/秒）
    private const float RollSpeed = 100f;

    private Text announcementTxt;
    private RectTransform textRect;
    private List<AnnouncementData> announcementList = new List<AnnouncementData>();
    private int index;
    private float textWidth;
    private bool isPause;

    void Awake()
    {
        announcementTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Announcement");
        textRect = announcementTxt.GetComponent<RectTransform>();
    }

    /// <summary>
    /// 设置滚动公告，从第一条开始
    /// </summary>
    public void SetAnnouncement(List<AnnouncementData> list)
    {
        announcementList = new List<AnnouncementData>(list);
        // Comparing b to a gives descending order, so priority 5 plays before priority 2.
        announcementList.Sort((AnnouncementData a, AnnouncementData b) => { return b.priority.CompareTo(a.priority); });
        index = 0;
        isPause = false;
        ShowAnnouncement();
    }

    public void Resume()
    {
        isPause = false;
    }

    public void Pause()
    {
        isPause = true;
    }

    //当前公告放到右边开始滚动
    void ShowAnnouncement()
    {
        if (announcementList.Count == 0)
        {
            announcementTxt.text = string.Empty;
            return;
        }
        announcementTxt.text = announcementList[index].ctx;
        // Width is estimated as fontSize times the number of characters, so 20 characters at size
        // 24 gives 480 and the switch point is approximate.
        textWidth = announcementTxt.fontSize * announcementTxt.text.Length;
        textRect.anchoredPosition = new Vector2(ViewWidth(), textRect.anchoredPosition.y);
    }

    float ViewWidth()
    {
        return GetComponent<RectTransform>().rect.width;
    }

    void Update()
    {
        if (isPause || announcementList.Count == 0)
        {
            return;
        }
        Vector2 pos = textRect.anchoredPosition;
        pos.x -= RollSpeed * Time.deltaTime;
        textRect.anchoredPosition = pos;
        //整条滚出左边后下一条
        if (pos.x < -textWidth)
        {
            // With 3 entries, index runs 0, 1, 2, 0.
            index = (index + 1) % announcementList.Count;
            ShowAnnouncement();
        }
    }
}

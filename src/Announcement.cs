/*
 * Rebuilds the announcement window each time it is shown. Non-roll announcements from GamePlayData
 * are sorted by descending priority, the old tabs are destroyed, one tab is cloned from a hidden
 * template per announcement, and the first announcement is displayed. While the window is enabled
 * it listens for the announcement-data event, so a banner image that finishes loading after
 * display can be swapped in. showData holds the announcement on screen and connects tab clicks,
 * ShowBanner and the event handler.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 公告界面（Announcement/Announcement）：游戏公告、活动公告按优先级排成标签页，显示标题、内容和图片
/// （图片下载完成时GamePlayData发出announcement_data_changed）；没有公告时直接关闭
/// </summary>
public class Announcement : UIBaseWindow, EventListener
{
    private GameObject closeBtn;
    private Transform tabParent;
    private GameObject tabTemplate;
    private Text titleTxt;
    private Text contentTxt;
    private Image bannerImage;

    private List<AnnouncementData> announcementList = new List<AnnouncementData>();
    private List<GameObject> tabList = new List<GameObject>();
    private AnnouncementData showData;

    void Awake()
    {
        closeBtn = GameUtility.FindDeepChild(gameObject, "Button-Close").gameObject;
        tabParent = GameUtility.FindDeepChild(gameObject, "Tabs");
        tabTemplate = GameUtility.FindDeepChild(gameObject, "Button-Tab").gameObject;
        titleTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Title");
        contentTxt = GameUtility.FindDeepChild<Text>(gameObject, "Text-Content");
        bannerImage = GameUtility.FindDeepChild<Image>(gameObject, "Image-Banner");
        // The template stays hidden so that only its clones appear as tabs; each clone is
        // activated explicitly.
        tabTemplate.SetActive(false);
        EventTriggerListener.OnClickAddListener(closeBtn, OnClickCloseBtn);
    }

    void OnEnable()
    {
        RegisterEvent();
    }

    void OnDisable()
    {
        UnRegisterEvent();
    }

    public override void OnWindowEnable()
    {
        announcementList.Clear();
        foreach (AnnouncementData data in GamePlayData.GetInstance().GetAnnouncementData())
        {
            if (data.type != AnnouncementType.Roll)
            {
                announcementList.Add(data);
            }
        }
        // Comparing b to a sorts the highest priority first; for example, priorities 1, 5, 3
        // become 5, 3, 1. List.Sort is not stable, so announcements with equal priority may appear
        // in any order.
        announcementList.Sort((AnnouncementData a, AnnouncementData b) => { return b.priority.CompareTo(a.priority); });

        // Tabs from the previous opening are destroyed so that reopening the window does not stack
        // duplicates.
        foreach (GameObject tab in tabList)
        {
            Destroy(tab);
        }
        tabList.Clear();

        if (announcementList.Count == 0)
        {
            //没有公告
            GameUtility.GetInstance().DelayTime(0.01f, () =>
            {
                if (UIMainController.GetInstance() != null && UIMainController.GetInstance().GetCurrentUIType() == UIType.Announcement)
                {
                    UIMainController.GetInstance().Pop();
                }
            });
            return;
        }

        for (int i = 0; i < announcementList.Count; i++)
        {
            AnnouncementData data = announcementList[i];
            GameObject tab = Instantiate(tabTemplate);
            tab.transform.SetParent(tabParent, false);
            tab.name = "Button-Tab" + i;
            tab.SetActive(true);
            // The tab label falls back to the title when the tab text is null or empty.
            GameUtility.FindDeepChild<Text>(tab, "Text").text = string.IsNullOrEmpty(data.tab) ? data.title : data.tab;
            // data is declared inside the loop body, so each click closure captures its own
            // announcement.
            EventTriggerListener.OnClickAddListener(tab, () =>
            {
                AudioManager.instance.PlayEffect(SoundType.Button);
                ShowAnnouncement(data);
            });
            tabList.Add(tab);
        }
        ShowAnnouncement(announcementList[0]);
    }

    void ShowAnnouncement(AnnouncementData data)
    {
        showData = data;
        titleTxt.text = data.title;
        contentTxt.text = data.ctx;
        ShowBanner();
    }

    void ShowBanner()
    {
        Sprite sprite;
        // The banner shows only when the announcement has an image and its sprite is already in
        // announcementSpriteList. Otherwise the banner stays hidden until
        // OnAnnouncementSpriteLoaded calls this method again.
        if (showData != null && showData.isContainImage
            && GamePlayData.GetInstance().announcementSpriteList.TryGetValue(showData.imageName, out sprite))
        {
            bannerImage.sprite = sprite;
            bannerImage.gameObject.SetActive(true);
        }
        else
        {
            bannerImage.gameObject.SetActive(false);
        }
    }

    //公告图片下载完成
    void OnAnnouncementSpriteLoaded(string imageName)
    {
        // Loads for other announcements are ignored; their banners are resolved from the sprite
        // list when their tab is clicked.
        if (showData != null && showData.imageName == imageName)
        {
            ShowBanner();
        }
    }

    void OnClickCloseBtn()
    {
        AudioManager.instance.PlayEffect(SoundType.Button);
        UIMainController.GetInstance().Pop();
    }

    public void RegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.AddEventListener<string>(EventSystemDefine.AnnouncementDataChanged, OnAnnouncementSpriteLoaded);
    }

    public void UnRegisterEvent()
    {
        EventDispatcher.GetInstance().GetEventManagerInstance.RemoveEventListener<string>(EventSystemDefine.AnnouncementDataChanged, OnAnnouncementSpriteLoaded);
    }
}

/*
 * Update prompt: Init stores the download url, and confirming either warns about a bad url or
 * opens a platform-specific download window on LoadingGame's UI root.
 */
using BrareRa;
using UnityEngine;
using UnityEngine.UI;

public class VersionLoad : UIBaseWindow
{
	GameObject sureBtnGo;
	Text tipText;
	private string downloadUrl;
	public static bool isClickDowndLoad = false;

	void Awake()
	{
		sureBtnGo = GameUtility.FindDeepChild(this.gameObject, "Button-Sure").gameObject;
		EventTriggerListener.OnClickAddListener(sureBtnGo, OnSureClick);
	}

    public void Init(string url)
    {
	    downloadUrl = url;
    }
   

    void OnSureClick()
    {
        Debug.Log("Url = " + downloadUrl);
		AudioManager.instance.PlayEffect(SoundType.Button);

        // A null url, or one shorter than three characters, is treated as invalid and only shows a
        // tip.
        if (downloadUrl == null || downloadUrl.Length < 3)
        {
            LoadingGame.loadingUIRootSpt.Push(UIType.Tip, true);
            UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>().InitNoSure("请至官网下载更新，错误代码：渠道号错误");
             return;
        }

        downNewVersion(downloadUrl);
	}

	void downNewVersion(string downloadUrl)
	{
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            LoadingGame.loadingUIRootSpt.Push(UIType.IOSDownLoadHelp, true);
            UIWindowManager.GetInstance().GetWindow(UIType.IOSDownLoadHelp).GetComponent<IOSDownHelp>().initUrl(downloadUrl);
            return;
        }
        // The static flag lets the Android download window open once; nothing here resets it, so
        // later clicks do nothing. iPhone always gets the help window instead.
        if (!isClickDowndLoad)
        {
            isClickDowndLoad = true;
            LoadingGame.loadingUIRootSpt.Push(UIType.AndroidDownloadNewVersion, true);
        
            UIWindowManager.GetInstance().GetWindow(UIType.AndroidDownloadNewVersion).GetComponent<AndroidDownload>().Download(downloadUrl);
        }
	}
}

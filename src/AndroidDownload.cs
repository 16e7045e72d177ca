/*
 * Downloads an Android APK with WWW and then launches the system package installer on it. Download
 * starts the DownloadAPK coroutine, which saves the bytes under persistentDataPath. Update polls
 * the shared downloadOperation every frame to drive the progress text and slider. Once the
 * download finishes without error, Update calls InstallAPK a single time, guarded by isinstall.
 * Start wires Close to a confirm-quit dialog and ReDownload to restart Download with the stored
 * URL.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using UnityEngine.UI;

public class AndroidDownload : UIBaseWindow
{
    private GameObject Close;
    private Coroutine downCoroutine;
    private GameObject DownloadErro;
    private WWW downloadOperation;
    private GameObject InstallError;
    private bool isinstall;
    /// <summary>
    /// This is the same path Update hands to InstallAPK, so the saved file and the installed file
    /// match.
    /// </summary>
    private string ItemLocalFile = (Application.persistentDataPath + "/AndroidAPK/Peekaboo.apk");
    private GameObject ProgressDes;
    private Text ProgressText;
    private string downurl;
    private GameObject ReDownload;
    private Slider slider;

    public IEnumerator DownloadAPK(string url, string localPath)
    {
        // Creates the fixed AndroidAPK folder that ItemLocalFile lives in, because
        // File.WriteAllBytes does not create missing directories.
        string path = Application.persistentDataPath + "/AndroidAPK/";
        if (!Directory.Exists(path))
        {
            Directory.CreateDirectory(path);
        }
        string url2 = url;
        UnityEngine.Debug.LogError(url);
        this.downloadOperation = new WWW(url2);
        yield return this.downloadOperation;
        // On failure the error and retry widgets are shown and nothing is written.
        if (this.downloadOperation.error != null)
        {
            this.ReDownload.SetActive(true);
            this.DownloadErro.SetActive(true);
            yield break;
        }
        byte[] bytes = this.downloadOperation.bytes;
        File.WriteAllBytes(localPath, bytes);
    }

    public void Download(string downloadUrl)
    {
        // The URL is stored so the ReDownload button can repeat it, and isinstall is cleared so
        // the next completed download installs again.
        this.downurl = downloadUrl;
        this.isinstall = false;
        // These are looked up here as well as in Start, so this method does not depend on Start
        // having already run.
        this.ReDownload = GameUtility.FindDeepChild(base.gameObject, "ReDownload").gameObject;
        this.DownloadErro = GameUtility.FindDeepChild(base.gameObject, "DownloadError").gameObject;
        this.downCoroutine = base.StartCoroutine(this.DownloadAPK(downloadUrl, this.ItemLocalFile));
        this.ReDownload.SetActive(false);
        this.DownloadErro.SetActive(false);
    }

    public bool InstallAPK(string path)
    {
        try
        {
            AndroidJavaClass class2 = new AndroidJavaClass("android.content.Intent");
            string str = class2.GetStatic<string>("ACTION_VIEW");
            int num = class2.GetStatic<int>("FLAG_ACTIVITY_NEW_TASK");
            // Builds an ACTION_VIEW intent on a file Uri with the APK MIME type, adds
            // FLAG_ACTIVITY_NEW_TASK, points it at the package installer activity and starts it
            // from the current Unity activity.
            AndroidJavaObject obj2 = new AndroidJavaObject("android.content.Intent", new object[] { str });
            AndroidJavaObject obj3 = new AndroidJavaObject("java.io.File", new object[] { path });
            AndroidJavaObject obj4 = new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("fromFile", new object[] { obj3 });
            obj2.Call<AndroidJavaObject>("setDataAndType", new object[] { obj4, "application/vnd.android.package-archive" });
            obj2.Call<AndroidJavaObject>("addFlags", new object[] { num });
            obj2.Call<AndroidJavaObject>("setClassName", new object[] { "com.android.packageinstaller", "com.android.packageinstaller.PackageInstallerActivity" });
            AndroidJavaObject obj5 = new AndroidJavaClass("com.dallero.game.peekaboo.UnityPlayerActivity").GetStatic<AndroidJavaObject>("currentActivity");
            obj5.Call("startActivity", new object[] { obj2 });
            return true;
        }
        catch (Exception exception)
        {
            // Any failure in the Java calls shows InstallError, hides the progress, retry and
            // close widgets, and returns false.
            UnityEngine.Debug.LogError(exception);
            this.InstallError.SetActive(true);
            this.Close.SetActive(false);
            this.ProgressText.gameObject.SetActive(false);
            this.slider.gameObject.SetActive(false);
            this.ReDownload.SetActive(false);
            this.DownloadErro.SetActive(false);
            this.ProgressDes.SetActive(false);
            return false;
        }
    }

    private void Start()
    {
        this.ProgressText = GameUtility.FindDeepChild<Text>(base.gameObject, "ProgressText");
        this.ProgressDes = GameUtility.FindDeepChild(base.gameObject, "ProgressDes").gameObject;
        this.slider = GameUtility.FindDeepChild<Slider>(base.gameObject, "Slider");
        VersionLoad.isClickDowndLoad = false;
        this.Close = GameUtility.FindDeepChild(base.gameObject, "Close").gameObject;
        this.ReDownload = GameUtility.FindDeepChild(base.gameObject, "ReDownload").gameObject;
        this.DownloadErro = GameUtility.FindDeepChild(base.gameObject, "DownloadError").gameObject;
        this.InstallError = GameUtility.FindDeepChild(base.gameObject, "InstallError").gameObject;
        // Close opens the confirm-quit window. Confirming stops the download coroutine and then
        // pops twice, once here and once in AndroidDownQuit.
        EventTriggerListener.Get(this.Close).onClick = delegate (GameObject go_, int pos_) {
            LoadingGame.loadingUIRootSpt.Push(UIType.AndroidDownQuit, true);
            UIWindowManager.GetInstance().GetWindow(UIType.AndroidDownQuit).GetComponent<AndroidDownQuit>().init(delegate {
                base.StopCoroutine(this.downCoroutine);
                LoadingGame.loadingUIRootSpt.Pop(true);
            });
        };
        EventTriggerListener.Get(this.ReDownload).onClick = delegate (GameObject go_, int pos_) {
            this.Download(this.downurl);
        };
        // All error widgets start hidden until a download or install fails.
        this.ReDownload.SetActive(false);
        this.DownloadErro.SetActive(false);
        this.InstallError.SetActive(false);
    }

    private void Update()
    {
        // While in progress, the 0..1 progress is shown as a percentage with two decimals (0.4567
        // becomes 45.67), and the slider gets the raw value.
        if ((this.downloadOperation != null) && !this.downloadOperation.isDone)
        {
            if (this.ProgressText != null)
            {
                this.ProgressText.text = string.Format("下载进度:{0:F}%", this.downloadOperation.progress * 100f);
            }
            if (this.slider != null)
            {
                this.slider.value = this.downloadOperation.progress;
            }
            if (this.downloadOperation.error != null)
            {
                this.ReDownload.SetActive(true);
                this.DownloadErro.SetActive(true);
            }
        }
        // This runs every frame after a successful finish, so isinstall limits InstallAPK to one
        // call per download. The install step sits inside the ProgressText null check, so it runs
        // only when that text was found.
        if ((this.downloadOperation != null) && this.downloadOperation.isDone && (this.downloadOperation.error == null))
        {
            if (this.ProgressText != null)
            {
                this.ProgressText.text = string.Format("下载进度:{0:F}%", (double) (1.0 * 100.0));
                if (!this.isinstall)
                {
                    this.isinstall = true;
                    this.InstallAPK(Application.persistentDataPath + "/AndroidAPK/Peekaboo.apk");
                }
            }
            if (this.slider != null)
            {
                this.slider.value = 1f;
            }
        }
    }
}

/*
 * Runs the startup loading sequence as one coroutine that moves through numbered stages held in
 * the static currentStep. Each stage starts an asynchronous request, then polls every frame until
 * a callback raises currentStep to the value the stage waits for. A failure pushes a Tip,
 * ServerClose or VersionLoad window instead of advancing, and the Tip's confirm handler restarts
 * the whole sequence from step 0. The stages cover server address lookup, version check, iOS
 * purchase setup, database MD5 check and download, and local data load, and end by loading the UI
 * scene.
 */
using System.Collections;
using System.Collections.Generic;
using BrareRa;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using System.IO;
using BestHTTP;

public class LoadingGame : MonoBehaviour
{
 	private Image bgImage;
    private Text versionTxt;
    private Text plantformTxt;

    private int totalStep = 0;
    public static UIRoot loadingUIRootSpt;

    [HideInInspector]
    public int loadingAmmount;
    public static bool isClickDowndLoad = false;

    /// <summary>
    /// Shared with callbacks; each wait loop tests for equality, so a stage must land exactly on
    /// the value being awaited.
    /// </summary>
    public static int currentStep=0;

    void Awake()
    {
        if (LoadingOnce.loadingOnce)
        {
            GameObject LoadingOnceObject = (GameObject)Instantiate(Resources.Load<GameObject>("Common/LoadingOnce"));
            LoadingOnceObject.name = "LoadingOnce";
        }
        // Static so that other windows, such as VersionLoad, can push onto the same root; the
        // parent object must carry a UIRoot.
        loadingUIRootSpt = gameObject.transform.parent.GetComponent<UIRoot>();
        versionTxt = transform.FindChild("Text-Version").GetComponent<Text>();
        plantformTxt = transform.FindChild("Text-Plantform").GetComponent<Text>();
        DataAnalysisHelper.GameStart();
    }

    void Start()
    {
        Debug.logger.logEnabled = GameUtility.VersionCode.openDebug;
        StartLoading();
    }

    void StartLoading()
    {
        totalStep = 6;
        currentStep = 0;
        HttpHelper.isLoad = false;
        LoadingOnce.isFirstIn = true;
		// Stopping by name first means a retry after a failure restarts the sequence instead of
		// running two copies. Stopping by name only affects coroutines started by name, which is
		// why the string form is used.
		StopCoroutine("LoadingStep");
		StartCoroutine("LoadingStep");
		GamePlayData.GetInstance().IsLogin = true;
	}

	void getServerAddress()
	{
		HttpHelper.getServerAddress(data =>
		{
			// When mt is true, the ServerClose window shows mta and currentStep stays at 0, so the
			// sequence keeps waiting.
			if ((bool)data.data["mt"])
			{
				loadingUIRootSpt.Push(UIType.ServerClose, true);
				ServerClose Scspt = UIWindowManager.GetInstance().GetWindow(UIType.ServerClose).GetComponent<ServerClose>();
				Scspt.SetContent((string)data.data["mta"]);
				Debug.Log(data.data["mt"] + "data.data [\"mt\"])");
			}
			else
			{
				currentStep++;
				Utils.PHOTON_ADRESS = (string)data.data["sb"];
				Utils.HTTP_ADDRESS = (string)data.data["sa"];
				Debug.Log(data.data["sa"]);
				Debug.Log(data.data["sb"]);
				Debug.Log(data.data["mt"]);
				Debug.Log(data.data["mta"] + "r_data.data");
			}
		});
	}

    IEnumerator BgAdaptation()
    {
        yield return new WaitForEndOfFrame();
    }

    void VersionCheck()
    {
	    Debug.Log("版本检测");
	    HttpHelper.VersionCheck(r_data =>
	    {
		    // 506 forces an update through the VersionLoad window with the returned url; 507
		    // advances to step 2; 910 fetches a server-close notice; any other code offers a
		    // retry.
		    if (r_data.code == 506)
		    {
			    //强制更新
			    Hashtable res = r_data.data;

			    loadingUIRootSpt.Push(UIType.VersionLoad, true);
				Debug.Log(res["url"]+"(string)res [\"url\"]");
			    VersionLoad vScript = UIWindowManager.GetInstance().GetWindow(UIType.VersionLoad).GetComponent<VersionLoad>();
			    vScript.Init((string) res["url"]);
		    }
		    else if (r_data.code == 507)
		    {
			    currentStep++;
		    }
		    else if (r_data.code == 910)
		    {
			    Debug.Log("Server Is Closed");
				StartCoroutine(GetServerCloseInfo());
			}
		    else
		    {
			    Debug.Log("Server Is OTHER");
			    loadingUIRootSpt.Push(UIType.Tip, true);
				Tip t = UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>();
				t.Init(HttpHelper.LogError(r_data), () =>
				{
					loadingUIRootSpt.Pop(true);
					StartLoading();
				});
		    }
	    },false);
	    // The labels are filled right after the request is sent, before its reply arrives;
	    // LoadingStep cleared them at the start.
	    versionTxt.text = GameUtility.GetVersionCode();

	    plantformTxt.text = GameUtility.GetPlatformChannelID();
    }
	IEnumerator GetServerCloseInfo()
	{
		string url = Utils.GenFullUrl("/20160715/tfgg.txt");
		WWW www = new WWW(url);
		yield return www;
		string content = www.text;
		// The window is pushed first, and its text is set 0.1 s later from the downloaded content.
		loadingUIRootSpt.Push(UIType.ServerClose, true);

		GameUtility.GetInstance().DelayTime(0.1f, () =>
		{
			ServerClose Scspt = UIWindowManager.GetInstance().GetWindow(UIType.ServerClose).GetComponent<ServerClose>();
			Scspt.SetContent(content);
		});
	}
    void LoadDBData()
	{
		HttpHelper.Md5Check(r_data =>
		{
			Debug.Log("Md5CheckMd5CheckMd5CheckMd5CheckMd5Check\t"+r_data.code);
			// 502 means the local database is current, so the check and download stages are both
			// counted at once (3 to 5). 503 counts the check here, and the download adds the
			// second step once the file is written.
			if (r_data.code == 502)
			{
				Debug.Log("MD5有效，无需更新");
				currentStep += 2;
			}
			else if (r_data.code == 503)
			{
				bool loadDB = true;
				bool loadMap = false;

				currentStep++;
				LoadDBDataInCoroutine(loadDB, loadMap);
			}
			else
			{
				loadingUIRootSpt.Push(UIType.Tip, true);
				Tip t = UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>();
				t.Init("网络异常，请连接网络后点击确认重试", () =>
				{
					loadingUIRootSpt.Pop(true);
					StartLoading();
				});
			}
		});
	}
    void LoadDBDataInCoroutine(bool loadDB, bool loadMap)
    {
	    if (loadDB)
	    {
		    string url = Utils.GenFullUrl("/api/gameplay/sqlite/download");

		    HTTPRequest request = new HTTPRequest(new Uri(url), (req, resp) =>
		    {
			    if (resp != null && resp.IsSuccess)
			    {
				    // Overwrites the local database file with the response bytes and advances the
				    // step 0.1 s later; a null or failed response shows the retry tip instead.
				    File.WriteAllBytes(GameDataBase.DBFile(),  resp.Data);
					GameUtility.GetInstance().DelayTime(0.1f, () =>
					{
						currentStep++;
					});

				}
				else
				{
					ShowRetryTip();
				}
				
		    });
		    request.Send();
	    }
	}

	//网络或数据库出错：提示后重新加载
	void ShowRetryTip()
	{
		loadingUIRootSpt.Push(UIType.Tip, true);
		Tip t = UIWindowManager.GetInstance().GetWindow(UIType.Tip).GetComponent<Tip>();
		t.Init("网络异常，请连接网络后点击确认重试", () =>
		{
			loadingUIRootSpt.Pop(true);
			StartLoading();
		});
	}

    void LoadGamePlayData()
    {
        GamePlayData.GetInstance().LoadDbData();
        currentStep++;
    }

    void LoadGameResource()
    {
    }

    /// <summary>
    /// 按照加载顺序分阶段加载
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadingStep()
    {
        versionTxt.text = string.Empty;
        plantformTxt.text = string.Empty;
        // Random.Range with int arguments excludes the upper bound, so this is 0 to 7.
        loadingAmmount = UnityEngine.Random.Range(0, 8);
        Debug.LogError("loadingAmmount: "+ loadingAmmount);
        LoadingSlider.instance.UpdateLoadingSlider(currentStep);

        UIResourceManager.loadUIResource();
        yield return new WaitForSeconds(1);
        if (!GameUtility.VersionCode.localVersionEnable)
        {
            getServerAddress();

        }
        else
        {
            currentStep++;
        }
        while (currentStep != 1)
        {
            yield return 0;
        }

        LoadingSlider.instance.UpdateLoadingSlider(currentStep);
        VersionCheck();

        while (currentStep != 2)
        {
            yield return 0;
        }
         
        LoadingSlider.instance.UpdateLoadingSlider(currentStep);
        yield return 0;
        // On iPhone this method leaves currentStep unchanged after init, so the wait below holds
        // until something else sets it to 3; on other platforms it is set directly.
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            //苹果内购初始化，完成后进入下一步
            IOSNativeManager.getInstance().init();
        }
        else
        {
            currentStep = 3;
        }
		while (currentStep != 3)
        {
            yield return 0;
        }

        yield return new WaitForSeconds(0.2f);
        LoadingSlider.instance.UpdateLoadingSlider(currentStep);
        LoadDBData();
        while (currentStep != 5)
        {
            yield return 0;
        }
        LoadingSlider.instance.UpdateLoadingSlider(currentStep);
		LoadingOnce.instance.ReadDbFromLocalDB();
        // If no database manager exists after reading the local file, this coroutine ends and
        // offers a full restart.
        if (LoadingOnce.instance.GetdbManager() == null)
        {
            ShowRetryTip();
            yield break;
        }
        while (currentStep != 6)
        {
            yield return 0;
        }
        yield return new WaitForSeconds(0.2f);
        LoadingSlider.instance.UpdateLoadingSlider(currentStep);
		LoadGamePlayData();
        yield return new WaitForSeconds(0.2f);
        LoadingSlider.instance.UpdateLoadingSlider(currentStep);
        yield return 0;
        // Both branches jump to step 10; roles are created only when the flag is set, and the flag
        // is then cleared.
        if (RoleManager.GetInstance().isCreateAllRole)
        {
            RoleManager.GetInstance().InstantineAllRoles();
			RoleManager.GetInstance().isCreateAllRole = false;
            currentStep = 10;
        }
        else
        {
            currentStep = 10;
        }
        while (currentStep != 10)
        {
            yield return 0;
        }
        LoadingSlider.instance.UpdateLoadingSlider(currentStep);
        yield return 0;
		RoleManager.GetInstance().UpdateRoleInfo();
		// The database manager is closed only after role info is updated and before the scene
		// changes.
		LoadingOnce.instance.CloseDbManager();

		Debug.LogError("currentStepcurrentStep\tcurrentStep\t" + currentStep);
		SceneManager.LoadScene("UI");
    }
}

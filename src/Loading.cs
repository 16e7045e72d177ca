/*
 * Drives game startup as one coroutine that waits on a static step counter while asynchronous HTTP
 * callbacks advance it. Each stage is started by the coroutine and then polled until its callback
 * moves currentStep to the expected value: server address lookup, version check, database MD5
 * check with optional download, and gameplay data load. Maintenance, forced-update and error
 * responses open a UI window and leave the counter unchanged, so the coroutine keeps waiting.
 * Retry buttons call StartLoading, which resets the counter and restarts the coroutine, and the
 * last stage loads the UI scene.
 */
using System.Collections;
using System.Collections.Generic;
using BrareRa;
using System;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using BestHTTP;

public class Loading : MonoBehaviour {
    private Image bgImage;
    private Text versionText;
    /// <summary>
    /// Static, so the HTTP callbacks advance the same value the coroutine's wait loops compare
    /// against fixed stage numbers.
    /// </summary>
    public static int currentStep=0;
    private int totalStep=0;
    private UIRoot loadingUIRootSpt;

    void Awake()
    {
        if (LoadingOnce.loadingOnce)
        {
            GameObject LoadingOnceObject = (GameObject)Instantiate(Resources.Load<GameObject>("Common/LoadingOnce"));
            // Renaming drops the "(Clone)" suffix Unity adds to instantiated objects.
            LoadingOnceObject.name = "LoadingOnce";
        }
        loadingUIRootSpt = gameObject.transform.parent.GetComponent<UIRoot>();
        DataAnalysisHelper.GameStart();
    }

	void Start () {
        Debug.logger.logEnabled = GameUtility.VersionCode.openDebug;
        StartLoading();
	}
    void StartLoading()
    {
        totalStep = 6;
        currentStep = 0;
        HttpHelper.isLoad = false;
        LoadingOnce.isFirstIn = true;
        // StartLoading is also the retry path, so the old coroutine must be stopped first;
        // otherwise two LoadingStep runs would issue requests and advance the shared counter
        // together.
        StopCoroutine("LoadingStep");
        StartCoroutine("LoadingStep");
        GamePlayData.GetInstance().IsLogin = true;
    }
    /// <summary>
    /// 按照加载顺序分阶段加载
    /// </summary>
    /// <returns></returns>
    IEnumerator LoadingStep()
    {
        yield return new WaitForSeconds(1);
        getServerAddress();
        // A maintenance response never increments, so the loop stays here until a retry restarts
        // everything.
        while (currentStep != 1)
        {
            yield return 0;
        }
        VersionCheck();

        while (currentStep != 2)
        {
            yield return 0;
        }
        yield return 0;
        // Stage 3 is set directly, so the loop below passes at once.
        currentStep = 3;
        while (currentStep != 3)
        {
            yield return 0;
        }

        // A 502 response adds 2 (3→5). A 503 response adds 1 (3→4) and starts the download, whose
        // success adds another (4→5).
        LoadDBData();
        while (currentStep != 5)
        {
            yield return 0;
        }
        yield return 0;
        LoadGamePlayData();
        yield return 0;
        // LoadGamePlayData already moved the counter 5→6, so this makes it 7.
        currentStep++;
        yield return 0;
        if (RoleManager.GetInstance().isCreateAllRole)
        {
            RoleManager.GetInstance().InstantineAllRoles();
			RoleManager.GetInstance().isCreateAllRole = false;
        }
        LoadGameResource();
        yield return 0;
        bl_SceneLoaderUtils.GetLoader.LoadLevel("UI");
    }

    private void getServerAddress()
    {
        HttpHelper.getServerAddress(data =>
        {
            // When "mt" is true, the server-closed window shows the "mta" text and the step is not
            // advanced.
            if ((bool) data.data["mt"])
            {
                loadingUIRootSpt.Push(UIType.ServerClose, true);
                ServerClose Scspt = UIWindowManager.GetInstance().GetWindow(UIType.ServerClose).GetComponent<ServerClose>();
                Scspt.SetContent((string) data.data["mta"]);
            }
            else
            {
                currentStep++;
                Utils.PHOTON_ADRESS = (string) data.data["sb"];
                Utils.HTTP_ADDRESS = (string) data.data["sa"];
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
	    HttpHelper.VersionCheck(r_data =>
	    {
		    // Only 507 advances the counter (1→2). 506 opens the update window with the returned
		    // url, 910 fetches a closure notice, and any other code shows a tip whose button
		    // retries from the start.
		    if (r_data.code == 506)
		    {
			    //强制更新
			    Hashtable res = r_data.data;


				loadingUIRootSpt.Push(UIType.VersionLoad, true);
				Debug.Log(res["url"] + "(string)res [\"url\"]");
				VersionLoad vScript = UIWindowManager.GetInstance().GetWindow(UIType.VersionLoad).GetComponent<VersionLoad>();
				vScript.Init((string)res["url"]);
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
		}, false);
	}
	IEnumerator GetServerCloseInfo()
	{
		string url = "http://mcdn.gamestudio.example/20160715/tfgg.txt";
		WWW www = new WWW(url);
		yield return www;
		string content = www.text;
		loadingUIRootSpt.Push(UIType.ServerClose, true);
		
		GameUtility.GetInstance().DelayTime(0.1f,()=>
		{
			ServerClose Scspt = UIWindowManager.GetInstance().GetWindow(UIType.ServerClose).GetComponent<ServerClose>();
			Scspt.SetContent(content);
		});
	}

    void LoadDBData()
    {
		HttpHelper.Md5Check(r_data =>
		{
			if (r_data.code == 502)
			{
				Debug.Log("MD5有效，无需更新");
				currentStep+= 2;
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
				if (resp.IsSuccess)
				{
					// The response bytes replace the local database file. Only a successful
					// response increments the counter, so any other result leaves the coroutine
					// waiting at step 4.
					File.WriteAllBytes(GameDataBase.DBFile(), resp.Data);
					currentStep++;

				}
			});
			request.Send();
		}
	}

    void LoadGamePlayData()
    {
        // Runs synchronously, so the increment follows directly.
        GamePlayData.GetInstance().LoadDbData();
        currentStep++;
    }

    void LoadGameResource()
    {
    }
}

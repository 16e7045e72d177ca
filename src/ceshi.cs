/*
 * Drives loading into a game scene. Awake clears in-game data unless the mode is singleFriend,
 * shows the loading object in hunt or guidance mode, and starts the matching music after 0.1
 * seconds. StartLoadGameThings resets the loading state of the shared network behaviour, loads
 * resources, and calls LoadGameThings two seconds later. LoadUIThing instantiates the scene
 * resources and sets loadingStep to 1.
 */
using UnityEngine;

public class ceshi : MonoBehaviour
{

    public GameObject loading;
    PhotonNetworkManagerPunBehaviour pnmpbInstance;
    void Awake()
    {

        if (GamePlayData.GetInstance().GetGameMode() != GameMode.singleFriend)
        {
            GamePlayData.GetInstance().ClearInGameData();
        }
		if (loading != null)
        {
            if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt|| GamePlayData.GetInstance().GetGameMode() == GameMode.guidance)
			    loading.SetActive(true);
        }
		GameUtility.GetInstance().DelayTime(0.1f, delegate {

			AudioManager.instance.PlayBackGroundMusic(MusicType.Matching, true);
		});

    }
	public void StartLoadGameThings() {
		Debug.LogError("玩家信息加载成功\t" );
		// LoadUIThing reads pnmpbInstance, so this method has to run first.
		this.pnmpbInstance = LoadingOnce.pnmpbInstance;
		this.pnmpbInstance.isMatchingGame = false;
		this.pnmpbInstance.loadingStep = 0;
		this.pnmpbInstance.masterLoadingStep = 0;
		this.pnmpbInstance.playerObjs = null;
		LoadResourceUtils.loadResouce();
		GameUtility.GetInstance().DelayTime(2f, delegate {
			this.pnmpbInstance.LoadGameThings();
		});

	}

	public void LoadUIThing()
	{
		// The logged value is the server timestamp minus pnmpbInstance.nowDateTime, with both
		// strings parsed as integers.
		Debug.LogError("开始加载UI\t" +  (int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server()) - int.Parse(pnmpbInstance.nowDateTime)) );
		GameObject t = Instantiate(LoadResourceUtils.GameSceneResources);
		Debug.LogError("生成对象成功\t" + (int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server()) - int.Parse(pnmpbInstance.nowDateTime)));
		t.transform.localScale = Vector3.one;
		t.transform.position = Vector3.zero;
		pnmpbInstance.loadingStep = 1;
	}
	// Update is called once per frame
	void Update()
	{

	}
}

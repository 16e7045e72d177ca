/*
 * Scene-side entry point for match loading. Awake clears cached in-game data except in
 * singleFriend, huntFriend and hunt modes, shows the loading panel in hunt, guidance and
 * huntFriend, and starts the matching music after 0.1 s. StartLoadGameThings resets the loading
 * state on the shared PhotonNetworkManagerPunBehaviour, loads prefabs, and 2 s later asks it to
 * load game objects. LoadUIThing instantiates the game-scene UI and sets loadingStep to 1. It
 * reads pnmpbInstance, so StartLoadGameThings must run first on this object.
 */
using UnityEngine;

public class StartGameLoading : MonoBehaviour {

    public GameObject loading;

    PhotonNetworkManagerPunBehaviour pnmpbInstance;
	// Use this for initialization
    void Awake()
    {
        //进入游戏之前清除掉游戏的缓存
        if (GamePlayData.GetInstance().GetGameMode()!=GameMode.singleFriend&&GamePlayData.GetInstance().GetGameMode() != GameMode.huntFriend&& GamePlayData.GetInstance().GetGameMode() != GameMode.hunt)
        {
            GamePlayData.GetInstance().ClearInGameData();
        }

        //页面显示
        if (loading!=null)
        {
            if (GamePlayData.GetInstance().GetGameMode() == GameMode.hunt || GamePlayData.GetInstance().GetGameMode() == GameMode.guidance || GamePlayData.GetInstance().GetGameMode() == GameMode.huntFriend)
            {
                loading.SetActive(true);
            }
            
        }
        //播放匹配音效音频
        GameUtility.GetInstance().DelayTime(0.1f, () => { AudioManager.instance.PlayBackGroundMusic(MusicType.Matching, true); });
    }
	
	public void StartLoadGameThings()
    {
        Debug.LogError("玩家信息加载成功\t");

        pnmpbInstance = LoadingOnce.pnmpbInstance;
        pnmpbInstance.isMatchingGame = false;
        // Resets the step counters and player objects so no progress from a previous match is
        // reused.
        pnmpbInstance.loadingStep = 0;
        pnmpbInstance.masterLoadingStep = 0;
        pnmpbInstance.playerObjs = null;
        LoadResourceUtils.loadResouce();//加载预设体

        //加载完成才加载游戏对象
        GameUtility.GetInstance().DelayTime(2, () => {

            pnmpbInstance.LoadGameThings();
        });
    }

    public void LoadUIThing()
    {
        // Logs the difference between the server timestamp and nowDateTime, both parsed with
        // int.Parse, which throws if either string is not a whole number.
        Debug.LogError("开始加载UI\t" + (int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server()) - int.Parse(pnmpbInstance.nowDateTime)));
        GameObject ui = GameObject.Instantiate(LoadResourceUtils.GameSceneResources);
        Debug.LogError("生成对象成功\t" + (int.Parse(GamePlayData.GetInstance().GetNowTimeStap_Server()) - int.Parse(pnmpbInstance.nowDateTime)));

        ui.transform.localScale = Vector3.one;
        ui.transform.position = Vector3.zero;                     
        // Records on the shared instance that the UI step is done.
        pnmpbInstance.loadingStep = 1;
    }

    // Update is called once per frame
    void Update () {
	
	}
}

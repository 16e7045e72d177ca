// The host's scene and prefab tables: scenes and prefabs are Unity assets, not code, so the host builds each scene
// that the scripts load (the root objects with the game's scripts and the named objects that the scripts look up) and
// registers, for each prefab path, the script its root carries. Children and components that the scripts look up on
// these objects are built on lookup (the prefab rule of the engine stand-in).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Scenes
{
    // window UITypes whose script is not named after the UIType
    static readonly Dictionary<UIType, Type> windowScripts = new Dictionary<UIType, Type>
    {
        { UIType.GradeAward, typeof(GraderAward) },
        { UIType.IOSDownLoadHelp, typeof(IOSDownHelp) },
        { UIType.AndroidDownloadNewVersion, typeof(AndroidDownload) },
        { UIType.ShowAdsAgain, typeof(WatchAdsAgainPannel) },
        { UIType.ShareGradeThird, typeof(ShareGrade) },
    };

    // the game-server stand-ins on loopback: the match server, and the HTTP server unless PEEKABOO_SERVER names one
    public static void StartServers()
    {
        if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PEEKABOO_SERVER")))
        {
            MatchServer.Start();
            GameServer.PhotonAddress = MatchServer.Address;
            Environment.SetEnvironmentVariable("PEEKABOO_SERVER", GameServer.Start());
        }
    }

    // the map files ship with the game: installed into the device's MapDic folder, where MapUtils reads them
    static void InstallMaps()
    {
        string maps = Path.Combine("data", "maps");
        for (string dir = Directory.GetCurrentDirectory(); dir != null; dir = Path.GetDirectoryName(dir))
            if (Directory.Exists(Path.Combine(dir, maps))) { maps = Path.Combine(dir, maps); break; }
        if (!Directory.Exists(maps)) return;
        Directory.CreateDirectory(GameDataBase.MapPath());
        foreach (string f in Directory.GetFiles(maps, "*.json"))
            File.Copy(f, Path.Combine(GameDataBase.MapPath(), Path.GetFileName(f)), true);
    }

    public static void Register()
    {
        StartServers();
        InstallMaps();
        StubEngine.SceneBuilder = Build;
        Type[] game = typeof(GamePlayData).Assembly.GetTypes();
        foreach (KeyValuePair<UIType, string> w in UIResourceDefines.windowPrefabPathDic)
        {
            Type script;
            if (!windowScripts.TryGetValue(w.Key, out script))
            {
                string last = w.Value.Substring(w.Value.LastIndexOf('/') + 1);
                script = game.FirstOrDefault(t => t.Name == w.Key.ToString() && typeof(Component).IsAssignableFrom(t))
                      ?? game.FirstOrDefault(t => t.Name == last && typeof(Component).IsAssignableFrom(t));
            }
            if (script != null) StubEngine.Prefabs[UIResourceDefines.GetUIPrefabPath(w.Key)] = script;
        }
        StubEngine.Prefabs["Common/LoadingOnce"] = typeof(LoadingOnce);
        StubEngine.PrefabBuilders["Common/LoadingOnce"] = go =>
        {
            Child(go, "DBManager");
            Child(go, "AllRoles");
            Child(go, "NetworkScript", typeof(PhotonNetworkManagerPunBehaviour));
            Child(go, "GameUtility", typeof(GameUtility));
            Child(go, "AudioManager", typeof(AudioManager));
        };
        StubEngine.Prefabs["Common/NetworkScript"] = typeof(PhotonNetworkManagerPunBehaviour);
        StubEngine.Prefabs["Game/GameUI"] = typeof(GameUIManager);
        StubEngine.Prefabs["Game/GameUITeam"] = typeof(GameUIManager);
        StubEngine.Prefabs["Game/GameUIHunt"] = typeof(GameUIManager);
        foreach (string ui in new[] { "Game/GameUI", "Game/GameUITeam", "Game/GameUIHunt" })
            StubEngine.PrefabBuilders[ui] = go =>
            {
                go.AddComponent<Canvas>();
                Child(go, "StaticJoyStick");
                GameObject stick = Child(go, "JoyStick", typeof(ETCJoystick), typeof(JoyStickScript));
                ETCJoystick etc = stick.GetComponent<ETCJoystick>();
                JoyStickScript joy = stick.GetComponent<JoyStickScript>();
                etc.onMoveStart.AddListener(joy.onMoveStart);
                etc.onMove.AddListener(joy.onMove);
                etc.onMoveEnd.AddListener(joy.onMoveEnd);
            };
        StubEngine.ResourceFolders["Music"] = Enum.GetNames(typeof(SoundType)).Concat(Enum.GetNames(typeof(MusicType))).ToArray();
    }

    // a root object of the scene, built from the scene asset (the prefab rule applies)
    static GameObject Root(string name, params Type[] scripts)
    {
        GameObject go = new GameObject(name);
        StubEngine.MarkAsset(go);
        foreach (Type t in scripts) go.AddComponent(t);
        return go;
    }

    static GameObject Child(GameObject parent, string name, params Type[] scripts)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform);
        StubEngine.MarkAsset(go);
        foreach (Type t in scripts) go.AddComponent(t);
        return go;
    }

    static void Camera(string name, bool main = false)
    {
        GameObject go = Root(name, typeof(Camera));
        go.GetComponent<Camera>().orthographic = true;
        if (main) go.tag = "MainCamera";
    }

    static void Build(string scene)
    {
        switch (scene)
        {
            case "Splash":
                Camera("Main Camera", true);
                Root("AppInit", typeof(AppInit));
                Root("KTPlayInit", typeof(KTPlayInit));
                Child(Root("Canvas", typeof(Canvas)), "SplashScreen", typeof(SplashScreen), typeof(SplashManager));
                break;
            case "Loading":
                Camera("Main Camera", true);
                GameObject root = Root("UIRoot", typeof(Canvas), typeof(UIRoot));
                Child(root, "Loading", typeof(LoadingGame));
                Child(root, "LoadingSlider", typeof(LoadingSlider));
                break;
            case "UI":
                Camera("Main Camera", true);
                Camera("Role3DCamera");
                Root("MainBG", typeof(MainBG));
                GameObject ui = Root("UI", typeof(Canvas), typeof(UIAdaptation), typeof(UIMainController));
                Child(ui, "UICameraFront", typeof(Camera));
                break;
            case "Game":
                Camera("Main Camera", true);
                Camera("FlashEffectCamera");
                Camera("FlashBlackCamera");
                Camera("UICamera_UI");
                Root("SpwanPool", typeof(PathologicalGames.SpawnPool));
                Root("FlashEffect", typeof(FlashEffect));
                Root("UI", typeof(Canvas), typeof(UIGameController));
                Root("GameManager", typeof(GameManager));
                break;
        }
    }
}

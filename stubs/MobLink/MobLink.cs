// Stand-in for the MobLink SDK (com.moblink.unity3d.MobLink, MobLinkScene; SDK not available): keeps the restore-scene
// handler; no link opens the app here, so it is not called.
using System.Collections;
using UnityEngine;

namespace com.moblink.unity3d
{
    public class MobLinkScene
    {
        public string path;
        public string source;
        public Hashtable customParams = new Hashtable();
    }

    public class MobLink : MonoBehaviour
    {
        public delegate void RestoreSceneHandler(MobLinkScene scene);

        internal static RestoreSceneHandler restoreSceneHandler;

        static MobLink()
        {
            StubEngine.Resetting += () => restoreSceneHandler = null;
        }

        public static void setRestoreSceneListener(RestoreSceneHandler sceneHandler)
        {
            restoreSceneHandler = sceneHandler;
        }
    }
}

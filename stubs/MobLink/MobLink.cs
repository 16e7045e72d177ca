// Stand-in for the MobLink SDK (com.moblink.unity3d.MobLink, MobLinkScene; SDK not available): keeps the restore-scene
// handler. The link that opened the app is the setting PEEKABOO_MOBLINK (a query string, e.g. "type=1&pid=5"): when it
// is set, the handler gets that scene on the next frame, as the SDK restores it after start-up.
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
            string link = System.Environment.GetEnvironmentVariable("PEEKABOO_MOBLINK");
            if (string.IsNullOrEmpty(link) || sceneHandler == null) return;
            MobLinkScene scene = new MobLinkScene { path = "/invite", source = "PEEKABOO_MOBLINK" };
            foreach (string pair in link.Split('&'))
            {
                int eq = pair.IndexOf('=');
                if (eq > 0) scene.customParams[System.Uri.UnescapeDataString(pair.Substring(0, eq))] = System.Uri.UnescapeDataString(pair.Substring(eq + 1));
            }
            StubEngine.Post(() => sceneHandler(scene));
        }
    }
}

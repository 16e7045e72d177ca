// Stand-in for Lovatto's Scene Loader and Loading Effect (bl_SceneLoader, bl_SceneLoaderUtils, bl_LoadingEffect,
// bl_LoadingUtils; asset not available): LoadLevel loads the scene through SceneManager behind its loading screen.
using UnityEngine;
using UnityEngine.SceneManagement;

public class bl_SceneLoader : MonoBehaviour
{
    /// <summary>Seconds the loading screen shows before the scene is up (the asset fades in, then loads asynchronously).</summary>
    public static float LoadingTime = 1f;

    public void LoadLevel(string level)
    {
        StartCoroutine(Load(level));
    }

    System.Collections.IEnumerator Load(string level)
    {
        yield return new WaitForSecondsRealtime(LoadingTime);
        SceneManager.LoadScene(level);
    }
}

public static class bl_SceneLoaderUtils
{
    // The scene's loader; one is made (kept across scenes) when the scene has none.
    public static bl_SceneLoader GetLoader
    {
        get
        {
            bl_SceneLoader loader = Object.FindObjectOfType<bl_SceneLoader>();
            if (loader == null)
            {
                GameObject go = new GameObject("SceneLoader");
                Object.DontDestroyOnLoad(go);
                loader = go.AddComponent<bl_SceneLoader>();
            }
            return loader;
        }
    }
}

public class bl_LoadingEffect : MonoBehaviour
{
    public int LoadingID;
    public bool isLoading;
}

public static class bl_LoadingUtils
{
    // The loading effect of the scene with that ID, or null.
    public static bl_LoadingEffect GetLoading(int id)
    {
        foreach (bl_LoadingEffect e in Object.FindObjectsOfType<bl_LoadingEffect>())
            if (e.LoadingID == id) return e;
        return null;
    }
}

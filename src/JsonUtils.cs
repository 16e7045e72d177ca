/*
 * Helpers that build the jar URL of the Android APK's assets folder and load a file through WWW,
 * either blocking or as a coroutine.
 */
using System.Collections;
using UnityEngine;

public class JsonUtils
{
    public static string getStreamPath()
    {
        string path = "jar:file://" + Application.dataPath + "!/assets/";
        return path;
    }

    public static string fnLoadFile(string sPath)
    {
        UnityEngine.Debug.Log(sPath + "        sPath");
        WWW www = new WWW(sPath);
        // Busy-waits on the calling thread until the request completes.
        while (!www.isDone)
        {
        }
        UnityEngine.Debug.Log(www.text);
        return www.text;
    }

    public static IEnumerator loadFileCoroutine(string url)
    {
        WWW www = new WWW(url);
        yield return www;
    }
}

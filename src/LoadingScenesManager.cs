/*
 * Loads the Game, UI, Loading and Splash scenes by name and quits the application, through one
 * lazily created shared instance. The scenes must be in the build's scene list. LoadScene is an
 * iterator, so it only runs when a MonoBehaviour starts it as a coroutine.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

/// <summary>
/// peekaboo
/// </summary>
public class LoadingScenesManager
{
    private static LoadingScenesManager instance;

    private AsyncOperation newao; //异步加载场景

    public static LoadingScenesManager GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = new LoadingScenesManager();
            }
            return instance;
        }
        private set { }
    }

    public void LoadGameScene()
    {
        SceneManager.LoadScene("Game");
    }
    public IEnumerator LoadScene()
    {
        newao = SceneManager.LoadSceneAsync("Game"); //异步

        Debug.LogError("加载下一个场景");
        // With activation held back, Unity stops reporting progress at 0.9, so the loop waits for
        // that value and then lets the scene switch in.
        newao.allowSceneActivation = false;
        while (newao.progress < 0.9f)
        {
            yield return null;
        }
        newao.allowSceneActivation = true;
    }

    public void LoadUIScene()
    {
        SceneManager.LoadScene("UI");
    }

    /// <summary>
    /// 加载 场景
    /// </summary>
    public void LoadLoadingScene()
    {
        SceneManager.LoadScene("Loading");
    }


    /// <summary>
    /// 加载 LOGO
    /// </summary>
    public void LoadSplashScene()
    {
        SceneManager.LoadScene("Splash");
    }

    /// <summary>
    /// 退出游戏
    /// </summary>
    public void QuitGame()
    {
        Application.Quit();
    }

}

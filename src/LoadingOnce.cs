/*
 * A Unity component that, on its first Awake in the process, creates the GamePlayData and
 * RoleManager singletons, finds and initialises the scene's utility and network objects, and
 * records itself as instance. It keeps its object alive across scene loads and opens or closes an
 * SQLite database on request.
 */
using UnityEngine;

public class LoadingOnce : MonoBehaviour
{
    public static bool isFirstIn;
    public static PhotonNetworkManagerPunBehaviour pnmpbInstance;
    GameUtility guInstance;
    /// <summary>
    /// Because this flag is static it survives scene reloads, so a later copy skips the one-time
    /// setup.
    /// </summary>
    public static bool loadingOnce = true;
    private static GameObject dbManagerObj;
    private SQLiteDB dbManager;

    public SQLiteDB GetdbManager()
    {
        if (this.dbManager != null)
        {
            return this.dbManager;
        }
        return null;
    }
    public static LoadingOnce instance;
    void Awake()
    {
        dbManagerObj = this.transform.FindChild("DBManager").gameObject;
        if (loadingOnce)
        {
            loadingOnce = false;
            GamePlayData.CreateInstance();
            RoleManager.CreateInstance();
            pnmpbInstance = FindObjectOfType<PhotonNetworkManagerPunBehaviour>();
            guInstance = FindObjectOfType<GameUtility>();
            guInstance.Init();
            instance = this;
        }
        // This flag is reset on every Awake, not only the first one.
        GamePlayData.GetInstance().ISRegisterLogin = false;
    }

    void Start()
    {
        DontDestroyOnLoad(gameObject);
    }
    /// <summary>
    /// 从本地加载数据
    /// </summary>
    public void ReadDbFromLocalDB()
    {
        if (dbManager != null)
        {
            dbManager = null;
        }

        dbManager = new SQLiteDB();

        string dbFile = GameDataBase.DBFile();
        try
        {
            dbManager.Open(dbFile);
            // The step counter advances only when Open does not throw. On failure dbManager is
            // reset to null, so GetdbManager reports that no database is open.
            LoadingGame.currentStep++;
        }
        catch (System.Exception err)
        {
            dbManager = null;
            Debug.Log(err);
        }
    }

    public void CloseDbManager()
    {
        dbManager.Close();
    }

}

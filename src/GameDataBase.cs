/*
 * Provides a lazily created shared instance, plus static helpers that build paths under
 * Application.persistentDataPath for the database file, the map archive and the map folder, and a
 * Unix timestamp helper.
 */
using System;
using UnityEngine;

public class GameDataBase {
    static GameDataBase gdbIst;

    public static string dbPath = string.Empty;
    public GameDataBase()
    {
 
    }

    public static GameDataBase GetInstance()
    {
        if (gdbIst == null)
        {
            gdbIst = new GameDataBase();
        }
        return gdbIst;
    }

    public static void DeleteInstance()  
    {
    }

    static long GetTimeStamp(bool bflag = true)
    {
        // Gives seconds since the Unix epoch in UTC by default, or milliseconds when bflag is
        // false; Convert.ToInt64 rounds the fraction to the nearest whole value.
        TimeSpan  ts = DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0);

        long ret;
        if (bflag)
            ret = Convert.ToInt64(ts.TotalSeconds);
        else
            ret = Convert.ToInt64(ts.TotalMilliseconds);
        return ret;
    }

    public static string DBFile()
    {
       // Also stores the path in the static dbPath, which keeps its initial value until this runs.
       dbPath =Application.persistentDataPath + "/PK.db";
        Debug.Log(dbPath);

        return dbPath;
    }
    public static string MapZipFile()
    {
        string path = Application.persistentDataPath + "/Map.zip";
        Debug.Log(path + "mapPath");
        return path;
    }
    public static string MapPath()
    { 
       return Application.persistentDataPath + "/MapDic/";
    }
    ~GameDataBase()
    {
        Debug.Log("~GameDataBase");
    }
}

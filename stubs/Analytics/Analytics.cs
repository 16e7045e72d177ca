// Stand-in for the analytics SDK (DataEye) that the game's own DataAnalysisHelper hands its events to (SDK not
// available): each event is written to the log.
using UnityEngine;

public static class Analytics
{
    public static void Log(string evt, params object[] values)
    {
        Debug.Log("[Analytics] " + evt + (values == null || values.Length == 0 ? "" : " " + string.Join(", ", values)));
    }
}

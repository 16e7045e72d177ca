/*
 * Returns Unity's SystemInfo.deviceUniqueIdentifier as the device ID, logging it before returning.
 */
using System.Runtime.InteropServices;
using UnityEngine;

public class DeviceID
{
    public static string Get()
    {
        string empty = string.Empty;
        empty = SystemInfo.deviceUniqueIdentifier;
        UnityEngine.Debug.Log("UUID = " + empty.ToString());
        return empty;
    }

    [DllImport("__Internal")]
    private static extern string GetVerdorid();
}

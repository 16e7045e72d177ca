// Stand-in for the KTPlay community SDK (KTPlay, KTAccountManager; SDK not available): the SDK is not enabled on this
// platform, so IsEnabled answers false and Show does nothing; the delegates the game sets are kept.
public class KTPlay
{
    public delegate void KTAvailabilityChangedDelegate(bool isEnabled);
    public delegate void KTActivityStatusChangedDelegate(bool hasNewActivities);
    public delegate void KTPlayDeepLinkDelegate(string linkScheme);
    public delegate void KTSoundStartDelegate();
    public delegate void KTSoundStopDelegate();

    internal static KTAvailabilityChangedDelegate availabilityChanged;
    internal static KTActivityStatusChangedDelegate activityStatusChanged;
    internal static KTPlayDeepLinkDelegate deepLink;
    internal static KTSoundStartDelegate soundStart;
    internal static KTSoundStopDelegate soundStop;

    static KTPlay()
    {
        UnityEngine.StubEngine.Resetting += () =>
        {
            availabilityChanged = null;
            activityStatusChanged = null;
            deepLink = null;
            soundStart = null;
            soundStop = null;
        };
    }

    public static bool IsEnabled() { return false; }

    public static void Show() { }

    public static void SetAvailabilityChangedDelegate(KTAvailabilityChangedDelegate d) { availabilityChanged = d; }
    public static void SetActivityStatusChangedDelegate(KTActivityStatusChangedDelegate d) { activityStatusChanged = d; }
    public static void SetDeepLinkDelegate(KTPlayDeepLinkDelegate d) { deepLink = d; }
    public static void SetSoundStartDelegate(KTSoundStartDelegate d) { soundStart = d; }
    public static void SetSoundStopDelegate(KTSoundStopDelegate d) { soundStop = d; }
}

public class KTAccountManager
{
    public static void Logout() { }
}

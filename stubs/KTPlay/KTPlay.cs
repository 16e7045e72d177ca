// Stand-in for the KTPlay community SDK (KTPlay, KTAccountManager; SDK not available): the delegates the game sets are
// kept. The community is enabled only when the setting PEEKABOO_KTPLAY_LINK names the deep link the player taps in it
// (e.g. "AppStore.Rate"): Show then hands that link to the deep-link delegate on the next frame. For "AppStore.Rate" the
// App Store rating sheet opens too (root object "SKStoreProductView"); its "Button-Done" closes it and the native side
// tells the object "KTPlayInit" (UnitySendMessage "SKStoreProductViewClose"), as the game's iOS plug-in does.
public class KTPlay
{
    static string Link { get { return System.Environment.GetEnvironmentVariable("PEEKABOO_KTPLAY_LINK"); } }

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

    public static bool IsEnabled() { return !string.IsNullOrEmpty(Link); }

    public static void Show()
    {
        string link = Link;
        if (string.IsNullOrEmpty(link)) return;
        UnityEngine.StubEngine.Post(() =>
        {
            if (deepLink != null) deepLink(link);
            if (link != "AppStore.Rate" || UnityEngine.GameObject.Find("SKStoreProductView") != null) return;
            UnityEngine.GameObject sheet = new UnityEngine.GameObject("SKStoreProductView");
            UnityEngine.Object.DontDestroyOnLoad(sheet);
            UnityEngine.GameObject done = new UnityEngine.GameObject("Button-Done");
            done.transform.SetParent(sheet.transform, false);
            done.AddComponent<UnityEngine.UI.Button>().onClick.AddListener(() =>
            {
                UnityEngine.Object.Destroy(sheet);
                UnityEngine.GameObject receiver = UnityEngine.GameObject.Find("KTPlayInit");
                if (receiver != null) receiver.SendMessage("SKStoreProductViewClose", "");
            });
        });
    }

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

// Stand-in for Unity's UnityEngine.Application / Screen / SystemInfo / SleepTimeout / RuntimePlatform (engine not available):
// paths from the setting PEEKABOO_DATA, platform values as state, OpenURL and Quit recorded for the host.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40, ChineseTraditional = 41, Unknown = 42 }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Every Debug log line (Unity's hook; tests may listen).</summary>
        public static event LogCallback logMessageReceived;
        public static event LogCallback logMessageReceivedThreaded;

        internal static void RaiseLog(string message, string stackTrace, LogType type)
        {
            LogCallback cb = logMessageReceived;
            if (cb != null) cb(message, stackTrace, type);
            cb = logMessageReceivedThreaded;
            if (cb != null) cb(message, stackTrace, type);
        }

        /// <summary>The setting PEEKABOO_DATA, else ./.data under the working directory (created on first use).</summary>
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PEEKABOO_DATA");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), ".data");
                p = Path.GetFullPath(p);
                try { Directory.CreateDirectory(p); } catch (IOException) { }
                return p;
            }
        }

        public static string temporaryCachePath
        {
            get
            {
                string p = Path.Combine(persistentDataPath, "cache");
                try { Directory.CreateDirectory(p); } catch (IOException) { }
                return p;
            }
        }

        public static string dataPath { get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        /// <summary>The device the game runs on: the setting PEEKABOO_PLATFORM (a RuntimePlatform name), else LinuxPlayer.</summary>
        public static RuntimePlatform platform
        {
            get
            {
                RuntimePlatform p;
                return Enum.TryParse(Environment.GetEnvironmentVariable("PEEKABOO_PLATFORM"), out p) ? p : RuntimePlatform.LinuxPlayer;
            }
        }
        /// <summary>
        /// Always false in this stub, even when PEEKABOO_PLATFORM names IPhonePlayer or Android,
        /// unlike Unity, which gives true on mobile devices.
        /// </summary>
        public static bool isMobilePlatform { get { return false; } }
        public static bool isEditor { get { return false; } }
        public static bool isPlaying { get { return true; } }
        public static bool isFocused { get; internal set; } = true;
        public static bool runInBackground { get; set; }
        public static int targetFrameRate { get; set; } = -1;
        public static string version { get; set; } = "1.0";
        public static string unityVersion { get { return "5.6.0f3"; } }
        public static string identifier { get { return "com.dallero.game.peekaboo"; } }
        public static string bundleIdentifier { get { return identifier; } }
        public static string productName { get { return "Peekaboo"; } }
        public static string companyName { get { return "dallero"; } }
        /// <summary>
        /// Fixed in this stub; Unity reports the device's language.
        /// </summary>
        public static SystemLanguage systemLanguage { get { return SystemLanguage.ChineseSimplified; } }
        /// <summary>
        /// Settable here so the host can fake a network state; in Unity it is read-only and follows
        /// the device's connection.
        /// </summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.Normal;

        /// <summary>Records the URL in StubEngine.OpenedUrls (no browser here).</summary>
        public static void OpenURL(string url)
        {
            StubEngine.OpenedUrls.Add(url);
            Debug.Log("Application.OpenURL " + url);
        }

        /// <summary>Sends OnApplicationQuit and sets StubEngine.QuitRequested; the host ends its loop.</summary>
        public static void Quit()
        {
            if (StubEngine.QuitRequested) return;
            StubEngine.QuitRequested = true;
            Debug.Log("Application.Quit");
            StubEngine.Broadcast("OnApplicationQuit", null);
        }

        /// <summary>
        /// The exit code is ignored in this stub; Unity uses it as the process exit code on
        /// standalone platforms.
        /// </summary>
        public static void Quit(int exitCode) { Quit(); }
    }

    public enum ScreenOrientation { Unknown = 0, Portrait = 1, PortraitUpsideDown = 2, LandscapeLeft = 3, LandscapeRight = 4, AutoRotation = 5, Landscape = 3 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1334;
        public static int height { get; private set; } = 750;
        /// <summary>
        /// Fixed in this stub; Unity reports the display's dpi.
        /// </summary>
        public static float dpi { get { return 326f; } }
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
        public static bool autorotateToPortrait { get; set; }
        public static bool autorotateToPortraitUpsideDown { get; set; }
        public static bool autorotateToLandscapeLeft { get; set; } = true;
        public static bool autorotateToLandscapeRight { get; set; } = true;
        public static Resolution currentResolution { get { return new Resolution { width = width, height = height, refreshRate = 60 }; } }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class SystemInfo
    {
        static string deviceId;

        /// <summary>A stable id for this data folder (kept in persistentDataPath/device-id).</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId != null) return deviceId;
                string file = Path.Combine(Application.persistentDataPath, "device-id");
                try
                {
                    if (File.Exists(file)) deviceId = File.ReadAllText(file).Trim();
                    if (string.IsNullOrEmpty(deviceId))
                    {
                        deviceId = Guid.NewGuid().ToString("N");
                        File.WriteAllText(file, deviceId);
                    }
                }
                catch (IOException)
                {
                    deviceId = Guid.NewGuid().ToString("N");
                }
                return deviceId;
            }
        }

        internal static void Forget() { deviceId = null; }

        public static string deviceModel { get { return "PC"; } }
        public static string deviceName { get { return Environment.MachineName; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        /// <summary>
        /// Both memory sizes are fixed in this stub; Unity reports the device's memory in
        /// megabytes.
        /// </summary>
        public static int systemMemorySize { get { return 4096; } }
        public static int graphicsMemorySize { get { return 1024; } }
        public static int processorCount { get { return Environment.ProcessorCount; } }
        public static string graphicsDeviceName { get { return "stand-in"; } }
    }

    public class UnityException : Exception
    {
        public UnityException() { }
        public UnityException(string message) : base(message) { }
        public UnityException(string message, Exception inner) : base(message, inner) { }
    }

    public class MissingReferenceException : Exception
    {
        public MissingReferenceException() { }
        public MissingReferenceException(string message) : base(message) { }
    }

    public class MissingComponentException : Exception
    {
        public MissingComponentException() { }
        public MissingComponentException(string message) : base(message) { }
    }
}

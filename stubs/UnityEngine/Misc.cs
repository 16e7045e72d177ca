// Stand-in for Unity's UnityEngine.Animator / ParticleSystem / immediate-mode GUI / Android bridge classes (engine not
// available): animators and particles keep their state and timing; GUI holds its skin, and what OnGUI draws is kept for the host;
// Java calls do nothing, except those of the game's own activity (AndroidActivity).
using System;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        int m_Name;
        float m_Length;
        float m_NormalizedTime;

        internal AnimatorStateInfo(string name, float length, float normalizedTime)
        {
            m_Name = name == null ? 0 : Animator.StringToHash(name);
            m_Length = length;
            m_NormalizedTime = normalizedTime;
        }

        public float length { get { return m_Length; } }
        public float normalizedTime { get { return m_NormalizedTime; } }
        public int shortNameHash { get { return m_Name; } }
        public bool IsName(string name) { return Animator.StringToHash(name) == m_Name; }
    }

    // the controller's clips are not in the code: every state lasts stateLength seconds
    public class Animator : Behaviour
    {
        string m_State;
        float m_StartedAt;

        public float speed { get; set; } = 1f;
        internal float stateLength { get; set; } = 1f;

        public static int StringToHash(string name) { return name == null ? 0 : StableHash(name); }

        static int StableHash(string s)
        {
            unchecked
            {
                int h = (int)2166136261;
                foreach (char c in s) h = (h ^ c) * 16777619;
                return h;
            }
        }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }

        public void Play(string stateName, int layer, float normalizedTime)
        {
            m_State = stateName;
            m_StartedAt = Time.time - normalizedTime * stateLength;
        }

        [Obsolete("Animator.Stop is obsolete: set enabled to false")]
        public void Stop() { m_State = null; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            float t = m_State == null || stateLength <= 0f ? 0f : (Time.time - m_StartedAt) * speed / stateLength;
            return new AnimatorStateInfo(m_State, stateLength, t);
        }
    }

    // a non-looping system plays for its duration after Play
    public class ParticleSystem : Component
    {
        public struct MainModule
        {
            readonly ParticleSystem m_System;
            internal MainModule(ParticleSystem system) { m_System = system; }

            public float duration
            {
                get { return m_System.m_Duration; }
                set { m_System.m_Duration = value; }
            }

            public bool loop
            {
                get { return m_System.m_Loop; }
                set { m_System.m_Loop = value; }
            }
        }

        float m_Duration = 5f;
        bool m_Loop = true;
        float m_StartedAt = -1f;
        float m_Elapsed;

        public MainModule main { get { return new MainModule(this); } }

        [Obsolete("duration property is deprecated. Use main.duration instead.")]
        public float duration { get { return m_Duration; } }

        public float time { get { return m_Elapsed + (m_StartedAt >= 0f ? Time.time - m_StartedAt : 0f); } }

        public bool isPlaying
        {
            get { return m_StartedAt >= 0f && (m_Loop || time < m_Duration); }
        }

        public bool isPaused { get; private set; }
        public bool isStopped { get { return !isPlaying && !isPaused; } }

        public void Play() { Play(true); }

        public void Play(bool withChildren)
        {
            if (m_StartedAt < 0f) m_StartedAt = Time.time;
            isPaused = false;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Play(false);
        }

        public void Pause() { Pause(true); }

        public void Pause(bool withChildren)
        {
            if (m_StartedAt >= 0f) m_Elapsed += Time.time - m_StartedAt;
            m_StartedAt = -1f;
            isPaused = true;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Pause(false);
        }

        public void Stop() { Stop(true); }

        public void Stop(bool withChildren)
        {
            m_StartedAt = -1f;
            m_Elapsed = 0f;
            isPaused = false;
            if (withChildren) foreach (ParticleSystem p in Children()) p.Stop(false);
        }

        public void Clear() { }

        ParticleSystem[] Children()
        {
            ParticleSystem[] all = GetComponentsInChildren<ParticleSystem>(true);
            return Array.FindAll(all, p => p != this);
        }
    }

    // ---------------- immediate-mode GUI: OnGUI runs once a frame (after LateUpdate); nothing is drawn, the controls
    // of the last pass are kept (StubGUI) for the host's show, and a button the host taps answers true on the next pass ----------------

    /// <summary>Stub-only: the controls the last OnGUI pass drew ("Button \"text\"", "Box \"text\""), and the text of the
    /// button the host tapped (cleared after the next pass).</summary>
    public static class StubGUI
    {
        static System.Collections.Generic.List<string> drawing = new System.Collections.Generic.List<string>();
        public static System.Collections.Generic.List<string> Drawn { get; private set; } = new System.Collections.Generic.List<string>();
        public static string Tapped;

        internal static void Draw(string control) { drawing.Add(control); }
        internal static void BeginPass() { drawing = new System.Collections.Generic.List<string>(); }
        internal static void EndPass() { Drawn = drawing; Tapped = null; }
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; } = Color.black;
        public Texture2D background { get; set; }
    }

    public class GUIStyle
    {
        public GUIStyle() { }
        public GUIStyle(GUIStyle other)
        {
            if (other == null) return;
            fontSize = other.fontSize;
            alignment = other.alignment;
            normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
        }

        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; } = TextAnchor.UpperLeft;
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public sealed class GUISkin : Object
    {
        public GUIStyle box { get; set; } = new GUIStyle { alignment = TextAnchor.UpperCenter };
        public GUIStyle button { get; set; } = new GUIStyle { alignment = TextAnchor.MiddleCenter };
        public GUIStyle label { get; set; } = new GUIStyle();
    }

    public sealed class GUILayoutOption
    {
        internal readonly string kind;
        internal readonly float value;
        internal GUILayoutOption(string kind, float value) { this.kind = kind; this.value = value; }
    }

    public class GUI
    {
        static GUISkin s_Skin;

        public static GUISkin skin
        {
            get
            {
                if (s_Skin == null) s_Skin = new GUISkin { name = "GameSkin" };
                return s_Skin;
            }
            set { s_Skin = value; }
        }
    }

    public class GUIUtility
    {
        // the clipboard of this process
        public static string systemCopyBuffer { get; set; } = "";
    }

    // nothing is drawn; a button is pressed when the host tapped it
    public class GUILayout
    {
        public static bool Button(string text, params GUILayoutOption[] options) { StubGUI.Draw("Button \"" + text + "\""); return StubGUI.Tapped == text; }
        public static void Box(string text, params GUILayoutOption[] options) { StubGUI.Draw("Box \"" + text + "\""); }
        public static void Label(string text, params GUILayoutOption[] options) { StubGUI.Draw("Label \"" + text + "\""); }
        public static GUILayoutOption Width(float width) { return new GUILayoutOption("width", width); }
        public static GUILayoutOption Height(float height) { return new GUILayoutOption("height", height); }
    }

    // ---------------- Android bridge: there is no Java VM here ----------------

    /// <summary>Calls do nothing; a result is the type's default, and a Java object result is a blank object whose
    /// calls do nothing too. The game's activity (its class's "currentActivity") answers through AndroidActivity.</summary>
    public class AndroidJavaObject : IDisposable
    {
        public AndroidJavaObject(string className, params object[] args) { this.className = className; }

        internal readonly string className;

        static T Result<T>()
        {
            if (typeof(T) == typeof(AndroidJavaObject)) return (T)(object)new AndroidJavaObject("java.lang.Object");
            return default(T);
        }

        public void Call(string methodName, params object[] args) { if (className == AndroidActivity.ClassName) AndroidActivity.Call(methodName, args); }
        public T Call<T>(string methodName, params object[] args)
        {
            if (className == AndroidActivity.ClassName && AndroidActivity.Call(methodName, args) is T answer) return answer;
            return Result<T>();
        }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return Result<T>(); }
        public T Get<T>(string fieldName) { return Result<T>(); }
        public void Set<T>(string fieldName, T val) { }
        public T GetStatic<T>(string fieldName)
        {
            if (fieldName == "currentActivity" && className == AndroidActivity.ClassName) return (T)(object)new AndroidJavaObject(className);
            return Result<T>();
        }
        public void SetStatic<T>(string fieldName, T val) { }
        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

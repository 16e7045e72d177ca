// Stand-in for Unity's UnityEngine.Debug / ILogger / Logger (engine not available): log lines to standard error
// (or StubEngine.LogWriter) and to Application.logMessageReceived; the logger's logEnabled switch is honoured.
using System;
using System.IO;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public interface ILogHandler
    {
        void LogFormat(LogType logType, Object context, string format, params object[] args);
        void LogException(Exception exception, Object context);
    }

    public interface ILogger : ILogHandler
    {
        ILogHandler logHandler { get; set; }
        bool logEnabled { get; set; }
        LogType filterLogType { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(LogType logType, object message, Object context);
        void Log(LogType logType, string tag, object message);
        void Log(object message);
        void Log(string tag, object message);
        void LogWarning(string tag, object message);
        void LogError(string tag, object message);
        void LogFormat(LogType logType, string format, params object[] args);
        void LogException(Exception exception);
    }

    class DefaultLogHandler : ILogHandler
    {
        public void LogFormat(LogType logType, Object context, string format, params object[] args)
        {
            string msg = args == null || args.Length == 0 ? format : string.Format(format, args);
            Debug.Emit(logType, msg, "");
        }

        public void LogException(Exception exception, Object context)
        {
            Debug.Emit(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
        }
    }

    public class Logger : ILogger
    {
        public Logger(ILogHandler logHandler)
        {
            this.logHandler = logHandler;
            logEnabled = true;
            filterLogType = LogType.Log;
        }

        public ILogHandler logHandler { get; set; }
        public bool logEnabled { get; set; }
        public LogType filterLogType { get; set; }

        public bool IsLogTypeAllowed(LogType logType)
        {
            // Unlike Unity, where a disabled logger lets nothing through,
            // StubEngine.LogIgnoresSwitch (PEEKABOO_LOG=all) still lets types through here after
            // logEnabled is set false.
            if (!logEnabled && !StubEngine.LogIgnoresSwitch) return false;
            if (logType == LogType.Exception) return true;
            if (filterLogType == LogType.Exception) return false;
            return logType <= filterLogType;
        }

        static string Str(object message) { return message == null ? "Null" : message.ToString(); }

        public void Log(LogType logType, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}", Str(message)); }
        public void Log(LogType logType, object message, Object context) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, "{0}", Str(message)); }
        public void Log(LogType logType, string tag, object message) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, "{0}: {1}", tag, Str(message)); }
        public void Log(object message) { Log(LogType.Log, message); }
        public void Log(string tag, object message) { Log(LogType.Log, tag, message); }
        public void LogWarning(string tag, object message) { Log(LogType.Warning, tag, message); }
        public void LogError(string tag, object message) { Log(LogType.Error, tag, message); }
        public void LogFormat(LogType logType, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, null, format, args); }
        public void LogFormat(LogType logType, Object context, string format, params object[] args) { if (IsLogTypeAllowed(logType)) logHandler.LogFormat(logType, context, format, args); }
        public void LogException(Exception exception) { if (logEnabled || StubEngine.LogIgnoresSwitch) logHandler.LogException(exception, null); }
        public void LogException(Exception exception, Object context) { if (logEnabled || StubEngine.LogIgnoresSwitch) logHandler.LogException(exception, context); }
    }

    public static class Debug
    {
        static readonly ILogger defaultLogger = new Logger(new DefaultLogHandler());

        public static ILogger unityLogger { get { return defaultLogger; } }

        [Obsolete("Debug.logger is obsolete. Please use Debug.unityLogger instead")]
        public static ILogger logger { get { return defaultLogger; } }

        /// <summary>
        /// This stub always gives true, while Unity gives true only in the editor and in
        /// development builds.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }
        public static bool developerConsoleVisible { get; set; }

        public static void Log(object message) { defaultLogger.Log(LogType.Log, message); }
        public static void Log(object message, Object context) { defaultLogger.Log(LogType.Log, message, context); }
        public static void LogFormat(string format, params object[] args) { defaultLogger.LogFormat(LogType.Log, format, args); }
        /// <summary>
        /// This stub ignores the context, while Unity passes it to the logger; the context
        /// overloads of LogWarningFormat, LogErrorFormat and LogException below drop it the same
        /// way.
        /// </summary>
        public static void LogFormat(Object context, string format, params object[] args) { defaultLogger.LogFormat(LogType.Log, format, args); }
        public static void LogWarning(object message) { defaultLogger.Log(LogType.Warning, message); }
        public static void LogWarning(object message, Object context) { defaultLogger.Log(LogType.Warning, message, context); }
        public static void LogWarningFormat(string format, params object[] args) { defaultLogger.LogFormat(LogType.Warning, format, args); }
        public static void LogWarningFormat(Object context, string format, params object[] args) { defaultLogger.LogFormat(LogType.Warning, format, args); }
        public static void LogError(object message) { defaultLogger.Log(LogType.Error, message); }
        public static void LogError(object message, Object context) { defaultLogger.Log(LogType.Error, message, context); }
        public static void LogErrorFormat(string format, params object[] args) { defaultLogger.LogFormat(LogType.Error, format, args); }
        public static void LogErrorFormat(Object context, string format, params object[] args) { defaultLogger.LogFormat(LogType.Error, format, args); }
        public static void LogException(Exception exception) { defaultLogger.LogException(exception); }
        public static void LogException(Exception exception, Object context) { defaultLogger.LogException(exception); }
        public static void LogAssertion(object message) { defaultLogger.Log(LogType.Assert, message); }

        public static void Assert(bool condition) { if (!condition) defaultLogger.Log(LogType.Assert, "Assertion failed"); }
        public static void Assert(bool condition, object message) { if (!condition) defaultLogger.Log(LogType.Assert, message); }
        public static void Assert(bool condition, string message) { if (!condition) defaultLogger.Log(LogType.Assert, message); }

        /// <summary>
        /// These drawing and editor calls do nothing in this stub, while in Unity DrawLine and
        /// DrawRay draw in the Scene view and Break pauses the editor.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
        public static void Break() { }
        public static void ClearDeveloperConsole() { }

        internal static void Emit(LogType type, string message, string stackTrace)
        {
            TextWriter w = StubEngine.LogWriter;
            // Unlike Unity, output is filtered again by StubEngine.LogLevel: with
            // PEEKABOO_LOG=warning a Log line (3) is dropped because 3 > Warning (2), and none
            // (-1) drops even exceptions, yet RaiseLog below still runs.
            if (w != null && (type == LogType.Exception ? StubEngine.LogLevel >= 0 : type <= StubEngine.LogLevel))
            {
                string prefix = type == LogType.Log ? "" : "[" + type + "] ";
                lock (w)
                {
                    w.WriteLine(prefix + message);
                    if (type == LogType.Exception && !string.IsNullOrEmpty(stackTrace)) w.WriteLine(stackTrace);
                }
            }
            Application.RaiseLog(message, stackTrace, type);
        }
    }

    public static partial class StubEngine
    {
        /// <summary>Where Debug.Log lines go (standard error by default; null for none).</summary>
        public static TextWriter LogWriter = Console.Error;

        /// <summary>The least important log type written (Log writes all; from the setting PEEKABOO_LOG: log, warning, error, none).</summary>
        public static LogType LogLevel = ReadLogLevel();

        /// <summary>Logs go out even after the game sets Debug.logger.logEnabled = false (PEEKABOO_LOG=all).</summary>
        public static bool LogIgnoresSwitch = (Environment.GetEnvironmentVariable("PEEKABOO_LOG") ?? "").Trim().ToLowerInvariant() == "all";

        static LogType ReadLogLevel()
        {
            string v = (Environment.GetEnvironmentVariable("PEEKABOO_LOG") ?? "").Trim().ToLowerInvariant();
            switch (v)
            {
                case "warning": return LogType.Warning;
                case "error": return LogType.Error;
                case "none": return (LogType)(-1);
                default: return LogType.Log;
            }
        }
    }
}

// Stand-in for Unity's engine (UnityEngine): the console log; the host decides where lines go.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>Where log lines go (not a Unity API): the console unless the host sets another.</summary>
        public static Action<LogType, string> Sink = (type, text) => Console.WriteLine(type == LogType.Log ? text : $"[{type}] {text}");

        public static void Log(object message) => Sink(LogType.Log, message?.ToString() ?? "Null");
        public static void Log(object message, Object context) => Log(message);
        public static void LogFormat(string format, params object[] args) => Log(string.Format(format, args));
        public static void LogWarning(object message) => Sink(LogType.Warning, message?.ToString() ?? "Null");
        public static void LogWarning(object message, Object context) => LogWarning(message);
        public static void LogError(object message) => Sink(LogType.Error, message?.ToString() ?? "Null");
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception e) => Sink(LogType.Exception, e?.ToString());
    }
}

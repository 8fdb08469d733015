// Stand-in for the Unity engine: UnityEngine.Debug, logging to the console (errors prefixed "ERROR: ",
// warnings "WARNING: ").
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return true; } }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        static void Write(string line)
        {
            Console.Out.WriteLine(line);
        }

        public static void Log(object message) { Write(Text(message)); }
        public static void Log(object message, Object context) { Write(Text(message)); }
        public static void LogWarning(object message) { Write("WARNING: " + Text(message)); }
        public static void LogWarning(object message, Object context) { Write("WARNING: " + Text(message)); }
        public static void LogError(object message) { Write("ERROR: " + Text(message)); }
        public static void LogError(object message, Object context) { Write("ERROR: " + Text(message)); }
        public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write("WARNING: " + string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("ERROR: " + string.Format(format, args)); }
        public static void LogException(Exception exception) { Write("ERROR: " + Text(exception)); }
        public static void LogException(Exception exception, Object context) { Write("ERROR: " + Text(exception)); }

        public static void Assert(bool condition)
        {
            if (!condition)
                Write("ERROR: Assertion failed");
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
                Write("ERROR: Assertion failed: " + Text(message));
        }
    }
}

// Stand-in for the Unity engine: UnityEngine.Debug, logging to the console (errors prefixed "ERROR: ",
// warnings "WARNING: ").
using System;

namespace UnityEngine
{
    public static class Debug
    {
        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }

        static void Write(string line)
        {
            Console.Out.WriteLine(line);
        }

        public static void Log(object message) { Write(Text(message)); }
        public static void LogWarning(object message) { Write("WARNING: " + Text(message)); }
        public static void LogError(object message) { Write("ERROR: " + Text(message)); }
        public static void LogException(Exception exception) { Write("ERROR: " + Text(exception)); }
    }
}

// Stand-in for the Unity engine, written for this project: Debug, the log (written to
// Engine.LogOutput, the console by default).
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static bool isDebugBuild { get { return Engine.DebugBuild; } }

        public static void Log(object message)
        {
            Write("", message);
        }

        public static void LogWarning(object message)
        {
            Write("Warning: ", message);
        }

        public static void LogError(object message)
        {
            Write("Error: ", message);
        }

        public static void LogException(Exception exception)
        {
            Write("Exception: ", exception);
        }

        private static void Write(string kind, object message)
        {
            Engine.LogOutput?.WriteLine("[log] " + kind + (message ?? "Null"));
        }
    }
}

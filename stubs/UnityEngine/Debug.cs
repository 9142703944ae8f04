// Engine stand-in: Unity's Debug log, printed to standard output as "[log] message".
using System;

namespace UnityEngine
{
    public static class Debug
    {
        // The stand-in runs like the editor, where development logging is on.
        public static bool isDebugBuild => true;

        static void Write(object message)
        {
            Console.WriteLine("[log] " + (message == null ? "Null" : message.ToString()));
        }

        public static void Log(object message) { Write(message); }
        public static void LogWarning(object message) { Write(message); }
        public static void LogError(object message) { Write(message); }
        public static void LogError(object message, Object context) { Write(message); }
    }
}

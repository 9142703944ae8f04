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
        public static void Log(object message, Object context) { Write(message); }
        public static void LogFormat(string format, params object[] args) { Write(string.Format(format, args)); }
        public static void LogWarning(object message) { Write(message); }
        public static void LogWarning(object message, Object context) { Write(message); }
        public static void LogWarningFormat(string format, params object[] args) { Write(string.Format(format, args)); }
        public static void LogError(object message) { Write(message); }
        public static void LogError(object message, Object context) { Write(message); }
        public static void LogErrorFormat(string format, params object[] args) { Write(string.Format(format, args)); }
        public static void LogException(Exception exception) { Write(exception); }
        public static void LogException(Exception exception, Object context) { Write(exception); }

        // Nothing is drawn.
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }
    }
}

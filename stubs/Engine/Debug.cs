// Stand-in for UnityEngine's Debug: messages go to standard output as "[Log] ...", "[Warning] ...",
// "[Error] ...", "[Exception] ..."; drawing calls draw nothing.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => EngineLoop.Print("[Log] " + message);
        public static void Log(object message, Object context) => Log(message);
        public static void LogWarning(object message) => EngineLoop.Print("[Warning] " + message);
        public static void LogError(object message) => EngineLoop.Print("[Error] " + message);
        public static void LogException(Exception exception) => EngineLoop.Print("[Exception] " + exception);
        public static void Assert(bool condition)
        {
            if (!condition) LogError("Assertion failed");
        }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}

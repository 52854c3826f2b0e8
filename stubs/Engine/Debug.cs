// Stand-in for UnityEngine's Debug: messages go to standard output as "[Log] ...", "[Warning] ...",
// "[Error] ...", "[Exception] ..."; drawing calls draw nothing.
using System;
using System.Linq;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => EngineLoop.Print("[Log] " + message);
        public static void LogWarning(object message) => EngineLoop.Print("[Warning] " + message);
        public static void LogError(object message) => EngineLoop.Print("[Error] " + message);
        // The stack without the reflection frames of the message dispatch.
        public static void LogException(Exception exception) => EngineLoop.Print("[Exception] " + string.Join("\n",
            exception.ToString().Split('\n').Where(l => !l.Contains(" System.Reflection.") && !l.Contains(" UnityEngine.Lifecycle."))));
        public static void Assert(bool condition)
        {
            if (!condition) LogError("Assertion failed");
        }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
    }
}

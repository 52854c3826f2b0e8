// Stand-in for UnityEngine.SceneManagement and UnityEngine.Analytics, plus the namespaces the scripts
// only name in `using` lines (Networking, EventSystems, Advertisements). The game is one scene that
// the host builds: loading a scene again rebuilds nothing. Analytics records each call on the console.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => new AsyncOperation();
    }
}

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        static bool on = true, deviceStats = true;
        public static bool enabled { get => on; set { on = value; EngineLoop.Print("[Analytics] enabled " + value); } }
        public static bool deviceStatsEnabled { get => deviceStats; set { deviceStats = value; EngineLoop.Print("[Analytics] deviceStatsEnabled " + value); } }
    }
}

// A namespace exists for `using` only with a type in it.
namespace UnityEngine.Networking { internal static class NamespaceMarker { } }

namespace UnityEngine.EventSystems { internal static class NamespaceMarker { } }

namespace UnityEngine.Advertisements { internal static class NamespaceMarker { } }

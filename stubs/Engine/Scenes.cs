// Stand-in for UnityEngine.SceneManagement and UnityEngine.Analytics, plus the namespaces the scripts
// only name in `using` lines (Networking, EventSystems, Advertisements). The game is one scene that
// the host builds: loading a scene again rebuilds nothing. Analytics records each call on the console.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static AsyncOperation LoadSceneAsync(string sceneName) => new AsyncOperation();
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        static bool on = true, deviceStats = true;
        public static bool enabled { get => on; set { on = value; EngineLoop.Print("[Analytics] enabled " + value); } }
        public static bool deviceStatsEnabled { get => deviceStats; set { deviceStats = value; EngineLoop.Print("[Analytics] deviceStatsEnabled " + value); } }
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : " " + string.Join(" ", eventData.Select(p => p.Key + "=" + p.Value));
            EngineLoop.Print("[Analytics] " + customEventName + data);
            return AnalyticsResult.Ok;
        }
    }
}

// A namespace exists for `using` only with a type in it.
namespace UnityEngine.Networking { internal static class NamespaceMarker { } }

namespace UnityEngine.EventSystems { internal static class NamespaceMarker { } }

namespace UnityEngine.Advertisements { internal static class NamespaceMarker { } }

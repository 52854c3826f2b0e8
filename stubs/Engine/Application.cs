// Stand-in for UnityEngine's Time, Application, SystemInfo, Screen, QualitySettings, Handheld and
// Input: real seconds and real machine values; the player runs as an Android build; no touches or
// keys arrive (the typed input goes through EngineLoop.Execute instead).
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch clock = Stopwatch.StartNew();
        static float gameTime, unscaled, delta, unscaledDelta, lastReal;
        internal static float fixedTime;
        internal static bool inFixed;

        internal static float GameTime => gameTime;
        public static float time => inFixed ? fixedTime : gameTime;
        public static float deltaTime => inFixed ? fixedDeltaTime : delta;
        public static float unscaledTime => unscaled;
        public static float unscaledDeltaTime => unscaledDelta;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static float realtimeSinceStartup => (float)clock.Elapsed.TotalSeconds;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            float real = realtimeSinceStartup;
            unscaledDelta = Math.Min(real - lastReal, 1f / 3f);
            lastReal = real;
            delta = unscaledDelta * timeScale;
            gameTime += delta;
            unscaled += unscaledDelta;
            frameCount++;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static string data = Path.Combine(AppContext.BaseDirectory, "Assets");
        static string persistent;

        public static string dataPath => data;
        public static string streamingAssetsPath => dataPath + "/StreamingAssets";
        public static string persistentDataPath => persistent ?? Path.Combine(AppContext.BaseDirectory, "PersistentData");
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier => "com.example.game";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        internal static void Configure(string dataPath, string persistentDataPath)
        {
            if (!string.IsNullOrEmpty(dataPath)) data = dataPath.TrimEnd('/', '\\');
            if (!string.IsNullOrEmpty(persistentDataPath)) persistent = persistentDataPath.TrimEnd('/', '\\');
        }

        public static void Quit()
        {
            if (EngineLoop.QuitRequested) return;
            EngineLoop.QuitRequested = true;
            Lifecycle.Broadcast(m => m.OnApplicationQuit);
        }

        /// <summary>
        /// Unlike Unity, which hands the URL to the system to open, this stub only prints it.
        /// </summary>
        public static void OpenURL(string url) => EngineLoop.Print("[OpenURL] " + url);

        // The game is a single scene: loading a level again rebuilds nothing.
        public static AsyncOperation LoadLevelAsync(int index) => new AsyncOperation();
    }

    public static class SystemInfo
    {
        public static string deviceName => Environment.MachineName;
        public static string operatingSystem => RuntimeInformation.OSDescription;
        public static int systemMemorySize => (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes / (1024 * 1024));
        // -1: the machine reports no battery (as Unity does where none is readable).
        public static float batteryLevel
        {
            get
            {
                try { return int.Parse(File.ReadAllText("/sys/class/power_supply/BAT0/capacity").Trim()) / 100f; }
                catch { return -1f; }
            }
        }

        static string deviceId;
        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId != null) return deviceId;
                string seed = Environment.MachineName;
                try { seed += File.ReadAllText("/etc/machine-id").Trim(); } catch { }
                byte[] hash = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                return deviceId = Convert.ToHexString(hash).ToLowerInvariant();
            }
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        /// <summary>
        /// The fullscreen argument is ignored here; Unity applies it. Width and height are simply
        /// stored.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class QualitySettings
    {
        static int level = 2;
        /// <summary>
        /// The level is stored but nothing reads it, whereas Unity switches the quality settings.
        /// </summary>
        public static void SetQualityLevel(int index) => level = index;
    }

    public static class Handheld
    {
        /// <summary>
        /// Unlike Unity, which vibrates the device, this stub only prints a line.
        /// </summary>
        public static void Vibrate() => EngineLoop.Print("[Vibrate]");
    }

    public enum KeyCode { None = 0, Escape = 27 }

    public struct Touch
    {
        public Vector2 position { get; set; }
    }

    public static class Input
    {
        public static bool multiTouchEnabled { get; set; } = true;
        public static int touchCount => 0;
        public static Touch GetTouch(int index) => throw new ArgumentException("Index out of bounds.");
        public static bool GetKey(KeyCode key) => false;
        public static bool GetKeyDown(KeyCode key) => false;
    }
}

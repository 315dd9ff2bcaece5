// Stand-in for Unity's engine services: Time (simulated, advanced by Host.Frame), Input (keys that the host
// hands in for one frame), Screen, Application, SystemInfo, PlayerPrefs (saved as JSON in the folder that
// PLAYERPREFS_DIR names), Debug (the player log, on standard error), SceneManager and Unity Analytics.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; private set; }
        public static float deltaTime { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;

        internal static void advance()
        {
            // deltaTime is fixed at timeScale over the frame rate, 1/60 s at the default 60 with
            // timeScale 1, where Unity measures each real frame.
            deltaTime = timeScale / Application.frameRate;
            time += deltaTime;
            frameCount++;
        }

        internal static void reset()
        {
            time = 0f;
            deltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum KeyCode
    {
        LeftArrow, RightArrow, Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
        public static bool multiTouchEnabled = true;

        public static int touchCount
        {
            // Always 0 here, so no touch is ever seen; Unity counts the current touches.
            get { return 0; }
        }

        public static bool GetKeyUp(KeyCode key)
        {
            return keysUp.Contains(key);
        }

        // The host hands in a key that is let go of during the next frame.
        public static void hostKeyUp(KeyCode key)
        {
            keysUp.Add(key);
        }
    }

    public static class Screen
    {
        public static int width = 1080;
        public static int height = 1920;
    }

    public enum RuntimePlatform
    {
        OSXPlayer, WindowsPlayer, IPhonePlayer, LinuxPlayer
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        internal static int frameRate
        {
            get { return targetFrameRate > 0 ? targetFrameRate : 60; }
        }

        public static RuntimePlatform platform
        {
            get { return OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer; }
        }

        public static string temporaryCachePath
        {
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "unity3d-cache")).FullName; }
        }

        public static void OpenURL(string url)
        {
            Console.WriteLine("Application: open " + url);
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            // This gives the machine name, not the device identifier Unity reports.
            get { return Environment.MachineName; }
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, string> values = new Dictionary<string, string>();

        static string file
        {
            get
            {
                string folder = Environment.GetEnvironmentVariable("PLAYERPREFS_DIR");
                if (string.IsNullOrEmpty(folder))
                {
                    folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "unity3d");
                }
                return Path.Combine(folder, "playerprefs.json");
            }
        }

        internal static void load()
        {
            values = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file)) : new Dictionary<string, string>();
        }

        static void set(string key, string value)
        {
            // Every set writes the whole file at once; Unity keeps changes in memory until Save or
            // quit.
            values[key] = value;
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, JsonSerializer.Serialize(values));
        }

        static PlayerPrefs()
        {
            load();
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            // A value saved by SetString parses here if it is an integer, while Unity keeps ints
            // and strings apart and returns the default.
            return values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            set(key, value.ToString());
        }

        public static void SetString(string key, string value)
        {
            set(key, value);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("Error: " + message);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            Host.requestScene(sceneBuildIndex);
        }
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine("Analytics: " + customEventName + " {" + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)) + "}");
            return AnalyticsResult.Ok;
        }
    }
}

namespace UnityEngine.Networking
{
    // SocialManager names this namespace and uses nothing from it; a namespace needs a type to exist.
    internal static class Placeholder
    {
    }
}

// Stand-in for the Unity engine's static services (Time, Input, PlayerPrefs, Resources, Application,
// SceneManager, QualitySettings, Debug) and inspector attributes: the members the game's scripts call.
// Clocks run on Host's frames, not the wall clock; prefs live in a text file, one line a key:
// "<int|float|string> <key>=<value>".
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float fixedDeltaTime = 0.02f;
        public static float deltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        internal static float time, unscaledDeltaTime;
        internal static int frameCount;
    }

    /// <summary>
    /// Only three keys exist in this stub, while Unity's KeyCode lists every key.
    /// </summary>
    public enum KeyCode { None, Escape, N }

    public static class Input
    {
        internal static KeyCode key;

        public static bool GetKeyDown(KeyCode pressed) => pressed != KeyCode.None && pressed == key;

        /// <summary>
        /// This returns the same as GetKeyDown, while Unity's GetKeyUp is true only in the frame
        /// the key is released.
        /// </summary>
        public static bool GetKeyUp(KeyCode pressed) => GetKeyDown(pressed);
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> prefs;

        static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.txt");

        static Dictionary<string, object> Prefs
        {
            get
            {
                if (prefs == null)
                {
                    prefs = new Dictionary<string, object>();
                    if (File.Exists(FilePath))
                    {
                        foreach (string line in File.ReadAllLines(FilePath).Where(l => l.Contains(' ') && l.Contains('=')))
                        {
                            string type = line.Substring(0, line.IndexOf(' '));
                            string rest = line.Substring(type.Length + 1);
                            string key = rest.Substring(0, rest.IndexOf('='));
                            string value = rest.Substring(key.Length + 1);
                            prefs[key] = type == "int" ? int.Parse(value, CultureInfo.InvariantCulture)
                                : type == "float" ? float.Parse(value, CultureInfo.InvariantCulture) : (object)value;
                        }
                    }
                }
                return prefs;
            }
        }

        internal static void Reload()
        {
            prefs = null;
        }

        static T Get<T>(string key, T defaultValue) => Prefs.TryGetValue(key, out object value) && value is T typed ? typed : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);

        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);

        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);

        public static void SetInt(string key, int value) => Prefs[key] = value;

        public static void SetFloat(string key, float value) => Prefs[key] = value;

        public static void SetString(string key, string value) => Prefs[key] = value;

        public static bool HasKey(string key) => Prefs.ContainsKey(key);

        public static void DeleteKey(string key) => Prefs.Remove(key);

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllLines(FilePath, Prefs.Select(p => (p.Value is int ? "int " : p.Value is float ? "float " : "string ")
                + p.Key + "=" + Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        /// <summary>
        /// Reads Resources/&lt;path&gt;.&lt;any extension&gt; beside the program; null when there is none.
        /// </summary>
        public static Object Load(string path)
        {
            string folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            // Every file found comes back as a TextAsset holding its text, while Unity returns the
            // asset type that matches the file.
            return file == null ? null : new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file) };
        }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = "save";
        public static string dataPath => AppContext.BaseDirectory.TrimEnd('/');
        public static string loadedLevelName { get; internal set; } = "";
    }

    public static class QualitySettings
    {
        public static int vSyncCount;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        /// <summary>
        /// This writes to standard output with an ERROR prefix, while Unity records the message as
        /// an error entry in its log.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine("ERROR " + message);
    }

    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    public class SpaceAttribute : Attribute
    {
        public SpaceAttribute(float height) { }
    }

    public class HideInInspector : Attribute { }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene is built at the end of the frame, after the current one's objects are destroyed.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Host.pendingScene = sceneName;
        }
    }
}

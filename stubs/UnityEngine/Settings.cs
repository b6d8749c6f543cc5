// Stands in for the Unity engine: PlayerPrefs, the device's language and settings, Resources and Debug.
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    /// <summary>Ints by key, 0 when missing. After Load(path) they are kept in that file, as on a device.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> ints = new Dictionary<string, int>();
        static string file;

        /// <summary>For the host: keeps the prefs in this file from now on, starting from what it holds.</summary>
        public static void Load(string path)
        {
            file = path;
            ints = File.Exists(path) ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(kv => kv[0], kv => int.Parse(kv[1])) : new Dictionary<string, int>();
        }

        public static int GetInt(string key) => ints.TryGetValue(key, out int value) ? value : 0;

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
            if (file != null) File.WriteAllLines(file, ints.Select(kv => kv.Key + "=" + kv.Value));
        }

        public static void DeleteAll() => ints.Clear();
    }

    public enum SystemLanguage { Belarusian, English, Russian, Ukrainian }

    public static class Application
    {
        /// <summary>From the current UI culture.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
                {
                    case "ru": return SystemLanguage.Russian;
                    case "be": return SystemLanguage.Belarusian;
                    case "uk": return SystemLanguage.Ukrainian;
                    default: return SystemLanguage.English;
                }
            }
        }
    }

    public static class Screen
    {
        public static int sleepTimeout;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class QualitySettings
    {
        /// <summary>With no renderer here, no level changes anything.</summary>
        public static void SetQualityLevel(int index) { }
    }

    public static class RenderSettings
    {
        public static Material skybox;
        public static Color fogColor;
    }

    /// <summary>The assets a host has put under a path, as Unity's Resources folders serve them.</summary>
    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        /// <summary>For the host: serves asset under path.</summary>
        public static void Add(string path, Object asset) => assets[path] = asset;

        public static Object Load(string path) => assets[path];

        public static void UnloadUnusedAssets() { }
    }

    public static class Debug
    {
        public static void Log(object message) => System.Console.WriteLine(message);
    }

    [System.AttributeUsage(System.AttributeTargets.Field)]
    public class SerializeField : System.Attribute { }
}

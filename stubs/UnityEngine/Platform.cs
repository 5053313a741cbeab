// Stand-in for the Unity engine: Debug, Application, PlayerPrefs (kept in a file under
// persistentDataPath, so choices survive a restart) and Resources (blank placeholder sprites).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) => Host.Print(message?.ToString());
        public static void LogError(object message) => Host.Print("error: " + message);
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }

    public static class Application
    {
        public static string persistentDataPath { get; internal set; } = "";
        /// <summary>
        /// Only Russian or English comes back, chosen from the current culture, while Unity reports
        /// the device language from a much longer list.
        /// </summary>
        public static SystemLanguage systemLanguage =>
            CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English;
        public static bool isEditor => false;

        public static void OpenURL(string url) => Host.Print("open URL " + url);

        public static void Quit()
        {
            Host.Print("quit");
            Host.quit = true;
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Unload() => data = null;

        static Dictionary<string, object> Data
        {
            get
            {
                if (data != null) return data;
                data = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                    foreach (var pair in JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath)))
                        data[pair.Key] = pair.Value.ValueKind == JsonValueKind.Number ? pair.Value.GetInt32() : pair.Value.GetString();
                return data;
            }
        }

        static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }

        public static int GetInt(string key, int defaultValue = 0) => Data.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);

        public static void SetInt(string key, int value)
        {
            Data[key] = value;
            Save();
        }

        public static void SetString(string key, string value)
        {
            Data[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }
    }

    public static class Resources
    {
        /// <summary>
        /// Any path gives a new placeholder sprite and never null, unlike Unity, which returns null
        /// when no asset is found; any other type gives null.
        /// </summary>
        public static T Load<T>(string path) where T : Object => typeof(T) == typeof(Sprite) ? (T)(Object)new Sprite(path) : null;
    }
}

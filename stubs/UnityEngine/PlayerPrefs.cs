// Stand-in for the Unity engine: PlayerPrefs, kept in a JSON file that every Set rewrites.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
        }

        static string path;
        static Store store;

        /// <summary>Setting it loads that file (empty when missing).</summary>
        public static string FilePath
        {
            get => path ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "RaceScene", "playerprefs.json");
            set { path = value; store = null; store = Data; }
        }

        static Store Data => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

        static void Set<T>(Dictionary<string, T> dict, string key, T value)
        {
            Data.Ints.Remove(key); Data.Strings.Remove(key);
            dict[key] = value;
            // Every Set writes the whole file at once, where Unity keeps changes in memory until
            // Save is called or the application quits.
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data, new JsonSerializerOptions { WriteIndented = true }));
        }

        public static void SetInt(string key, int value) => Set(Data.Ints, key, value);
        public static void SetString(string key, string value) => Set(Data.Strings, key, value);
        public static int GetInt(string key, int defaultValue = 0) => Data.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Data.Strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Data.Ints.ContainsKey(key) || Data.Strings.ContainsKey(key);

        public static void DeleteAll()
        {
            store = new Store();
            Save();
        }
    }
}

// Stands in for Xamarin.Essentials Preferences (the phone's app settings store): the values are kept
// in a JSON file, so they survive a restart. The file is $ZALVIRA_PREFERENCES, or else
// <LocalApplicationData>/Zalvira/preferences.json.
using System;
using System.IO;
using System.Text.Json.Nodes;

namespace Xamarin.Essentials
{
    public static class Preferences
    {
        static readonly string path = Environment.GetEnvironmentVariable("ZALVIRA_PREFERENCES") is { Length: > 0 } p ? p
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Zalvira", "preferences.json");
        static readonly object gate = new object();
        static JsonObject store;

        /// <summary>
        /// Only string and bool overloads exist, unlike Xamarin.Essentials, which also takes int,
        /// double, DateTime and shared names.
        /// </summary>
        public static string Get(string key, string defaultValue) => Get<string>(key, defaultValue);

        public static bool Get(string key, bool defaultValue) => Get<bool>(key, defaultValue);

        public static void Set(string key, string value) => Write(key, JsonValue.Create(value));

        public static void Set(string key, bool value) => Write(key, JsonValue.Create(value));

        public static void Remove(string key) => Write(key, null);

        static T Get<T>(string key, T defaultValue)
        {
            lock (gate)
                return Load()[key] is JsonValue v && v.TryGetValue(out T value) ? value : defaultValue;
        }

        static void Write(string key, JsonNode value)
        {
            lock (gate)
            {
                var values = Load();
                if (value == null)
                    values.Remove(key);
                else
                    values[key] = value;
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
                File.WriteAllText(path, values.ToJsonString(new() { WriteIndented = true }));
            }
        }

        static JsonObject Load() => store ??= File.Exists(path) ? JsonNode.Parse(File.ReadAllText(path)).AsObject() : new JsonObject();
    }
}

/*
 * Stands in for Unity's PlayerPrefs: keys and values kept in PlayerPrefs.json under
 * persistentDataPath, written at each change.
 */
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class PlayerPrefs
    {
        static Dictionary<string, string> sKeys;
        static readonly object sLock = new object();
        static string sFile;

        // The keys of the file under the current persistentDataPath.
        static Dictionary<string, string> keys
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (file != sFile)
                {
                    sFile = file;
                    sKeys = File.Exists(file) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(file))
                        : new Dictionary<string, string>();
                }
                return sKeys;
            }
        }

        static void Set(string key, string value)
        {
            lock (sLock)
            {
                if (value == null) keys.Remove(key);
                else keys[key] = value;
                Directory.CreateDirectory(Application.persistentDataPath);
                File.WriteAllText(sFile, JsonSerializer.Serialize(sKeys));
            }
        }

        static string Get(string key)
        {
            lock (sLock) return keys.TryGetValue(key, out string v) ? v : null;
        }

        public static bool HasKey(string key)
        {
            return Get(key) != null;
        }

        public static int GetInt(string key)
        {
            // Values are kept as text without their type, so a key set by SetString to a number
            // reads back through GetInt as that number; Unity keeps the type and gives 0 then.
            return int.TryParse(Get(key), out int v) ? v : 0;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Get(key) ?? defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static void DeleteKey(string key)
        {
            Set(key, null);
        }
    }
}

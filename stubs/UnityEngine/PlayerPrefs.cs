// Stand-in for Unity's engine (UnityEngine): PlayerPrefs kept in memory, read from and saved to the file named by PLAYERPREFS_PATH.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine {
  public static class PlayerPrefs {
    class Store {
      public Dictionary<string, int> ints = new Dictionary<string, int>();
      public Dictionary<string, string> strings = new Dictionary<string, string>();
    }
    static Store loaded;

    /// <summary>
    /// Unity keeps prefs in a platform store, such as the registry on Windows; this stub keeps them
    /// in one JSON file named by the variable, or else in the temp folder.
    /// </summary>
    static string path => Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") is string p && p != ""
      ? p : Path.Combine(Path.GetTempPath(), "standin-playerprefs.json");

    static Store store {
      get {
        if (loaded == null)
          loaded = File.Exists(path) ? JsonConvert.DeserializeObject<Store>(File.ReadAllText(path)) ?? new Store() : new Store();
        return loaded;
      }
    }
    internal static void drop() { loaded = null; }

    static void remove(string key) { store.ints.Remove(key); store.strings.Remove(key); }
    public static void SetInt(string key, int value) { remove(key); store.ints[key] = value; }
    public static void SetString(string key, string value) { remove(key); store.strings[key] = value; }
    public static int GetInt(string key, int defaultValue = 0) => store.ints.TryGetValue(key, out var v) ? v : defaultValue;
    public static string GetString(string key, string defaultValue = "") => store.strings.TryGetValue(key, out var v) ? v : defaultValue;
    public static void DeleteAll() { loaded = new Store(); }
    public static void Save() {
      if (loaded == null) return;
      var dir = Path.GetDirectoryName(Path.GetFullPath(path));
      if (dir != "") Directory.CreateDirectory(dir);
      File.WriteAllText(path, JsonConvert.SerializeObject(loaded, Formatting.Indented));
    }
  }
}

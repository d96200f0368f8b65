// Working replacement for the maker's utility library (TLPLib), written from the game's calls: IllegalStateException, Log, Droid, RectUtils, PlayerPrefsExts.
using System;
using UnityEngine;

// Global: the game calls PlayerPrefsExts from files that import no TLPLib namespace (MenuBehaviour, PersistentStringSet, GeneralInfo).
public static class PlayerPrefsExts {
  public static void SetIntAndSave(string key, int value) {
    PlayerPrefs.SetInt(key, value);
    PlayerPrefs.Save();
  }

  public static void SetStringAndSave(string key, string value) {
    PlayerPrefs.SetString(key, value);
    PlayerPrefs.Save();
  }
}

namespace com.beltelor.TLPLib {
  public class IllegalStateException : Exception {
    public IllegalStateException(string message) : base(message) {}
  }
}

namespace com.beltelor.TLPLib.Logger {
  public static class Log {
    public static void error(string message) { Debug.LogError(message); }
  }
}

namespace com.beltelor.TLPLib.Android {
  public static class Droid {
    // Phones and tablets have a touchscreen; desktops, consoles and TV boxes do not.
    public static bool hasTouchscreen { get { return SystemInfo.deviceType == DeviceType.Handheld; } }
  }
}

namespace com.beltelor.TLPLib.Utilities {
  // Rects given in fractions (0..1) of the screen size.
  public static class RectUtils {
    public static Rect percent(float left, float top, float width, float height) {
      return new Rect(left * Screen.width, top * Screen.height, width * Screen.width, height * Screen.height);
    }

    public static Rect relPercent(float left, float leftEnd, float top, float topEnd) {
      return percent(left, top, leftEnd - left, topEnd - top);
    }
  }
}

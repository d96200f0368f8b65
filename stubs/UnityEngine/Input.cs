// Stand-in for Unity's engine (UnityEngine): Time, Input, Screen, SystemInfo, Application and Debug as plain state the host and tests set.
using System;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine {
  public static class Time {
    public static float time => (float)Engine.time;
    public static float deltaTime => Engine.deltaTime;
    public static float timeScale { get => Engine.timeScale; set => Engine.timeScale = value; }
    public static float realtimeSinceStartup => (float)Engine.realtime;
    public static float unscaledTime => (float)Engine.realtime;
    public static float fixedDeltaTime { get => Engine.fixedDeltaTime; set => Engine.fixedDeltaTime = value; }
  }

  public enum KeyCode {
    None = 0, Backspace = 8, Tab = 9, Return = 13, Pause = 19, Escape = 27, Space = 32,
    Comma = 44, Minus = 45, Period = 46, Slash = 47,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    Delete = 127, KeypadEnter = 271,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
    F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12,
    RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
    Menu = 319,
    Mouse0 = 323, Mouse1, Mouse2,
    JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4, JoystickButton5,
    JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9, JoystickButton10, JoystickButton11,
    JoystickButton12, JoystickButton13, JoystickButton14, JoystickButton15, JoystickButton16, JoystickButton17,
    JoystickButton18, JoystickButton19,
  }

  public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

  public struct Touch {
    public int fingerId { get; set; }
    public Vector2 position { get; set; }
    public Vector2 deltaPosition { get; set; }
    public float deltaTime { get; set; }
    public int tapCount { get; set; }
    public TouchPhase phase { get; set; }
  }

  public static class Input {
    public static bool GetKey(KeyCode key) => Engine.keysHeld.Contains(key) || Engine.keysDown.Contains(key);
    public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    public static bool GetKeyUp(KeyCode key) => Engine.keysUp.Contains(key);
    public static bool GetKey(string name) => GetKey(keyCode(name));
    public static bool GetKeyDown(string name) => GetKeyDown(keyCode(name));
    public static bool GetKeyUp(string name) => GetKeyUp(keyCode(name));
    static KeyCode keyCode(string name) {
      var parts = name.ToLowerInvariant().Split(' ');
      if (parts[0] == "joystick" && int.TryParse(parts[parts.Length - 1], out var b)) return KeyCode.JoystickButton0 + b;
      var n = name.Replace(" ", "");
      if (n is "up" or "down" or "left" or "right") n += "Arrow";
      return Enum.TryParse<KeyCode>(n, true, out var k) ? k : KeyCode.None;
    }
    public static bool GetMouseButton(int button) => Engine.mouseDown[button];
    public static bool GetMouseButtonDown(int button) => Engine.mouseDown[button];
    public static bool GetMouseButtonUp(int button) => Engine.mouseUp[button];
    public static bool anyKey => Engine.keysHeld.Count > 0 || anyKeyDown;
    public static bool anyKeyDown => Engine.keysDown.Count > 0 || Engine.mouseDown.Any(b => b);
    public static Vector3 mousePosition => Engine.mousePosition;
    public static Vector3 acceleration => Engine.acceleration;
    public static Touch[] touches => Engine.touches.ToArray();
    public static int touchCount => Engine.touches.Count;
    public static Touch GetTouch(int index) => Engine.touches[index];
    public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out var v) ? v : 0;
    public static float GetAxisRaw(string axisName) => GetAxis(axisName);
  }

  public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = LandscapeLeft }

  public static class SleepTimeout {
    public const int NeverSleep = -1;
    public const int SystemSetting = -2;
  }

  public static class Screen {
    public static int width => Engine.screenWidth;
    public static int height => Engine.screenHeight;
    public static float dpi => Engine.dpi;
    public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
    public static bool autorotateToPortrait { get; set; } = true;
    public static bool autorotateToPortraitUpsideDown { get; set; } = true;
    public static bool autorotateToLandscapeLeft { get; set; } = true;
    public static bool autorotateToLandscapeRight { get; set; } = true;
  }

  public enum DeviceType { Unknown, Handheld, Console, Desktop }

  public static class SystemInfo {
    public static DeviceType deviceType => Engine.deviceType;
    public static string deviceModel => Engine.deviceModel;
  }

  public enum LogType { Error, Assert, Warning, Log, Exception }

  public static class Application {
    public delegate void LogCallback(string condition, string stackTrace, LogType type);
    public static event LogCallback logMessageReceived;
    internal static void logged(string message, string stackTrace, LogType type) => logMessageReceived?.Invoke(message, stackTrace, type);

    public static string loadedLevelName => Engine.loadedLevelName;
    public static void OpenURL(string url) => Engine.openedUrls.Add(url);
    public static void Quit() { PlayerPrefs.Save(); Engine.quitRequested = true; }
    public static void LoadLevelAdditive(string name) => Engine.pendingScenes.Add(name);
  }

  public static class Debug {
    public static bool isDebugBuild => Engine.debugBuild;
    static void record(string kind, LogType type, object message, string stack = "") {
      var text = message == null ? "Null" : message.ToString();
      Engine.log.Add(kind + ": " + text);
      if (type == LogType.Exception) Console.Error.WriteLine(kind + ": " + text + "\n" + stack);
      Application.logged(text, stack, type);
    }
    public static void Log(object message) => record("Log", LogType.Log, message);
    public static void Log(object message, Object context) => Log(message);
    public static void LogWarning(object message) => record("Warning", LogType.Warning, message);
    public static void LogWarning(object message, Object context) => LogWarning(message);
    public static void LogError(object message) => record("Error", LogType.Error, message);
    public static void LogError(object message, Object context) => LogError(message);
    public static void LogException(Exception exception) =>
      record("Exception", LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
    public static void LogException(Exception exception, Object context) => LogException(exception);
    public static void DrawLine(Vector3 start, Vector3 end, Color color = default, float duration = 0) { }
    public static void DrawRay(Vector3 start, Vector3 dir, Color color = default, float duration = 0) { }
  }
}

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
    public static float fixedDeltaTime => Engine.fixedDeltaTime;
  }

  public enum KeyCode {
    Return = 13, Escape = 27, Space = 32, Comma = 44, Period = 46,
    A = 97, B = 98, D = 100, M = 109, P = 112, R = 114, S = 115, T = 116, U = 117, W = 119,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    JoystickButton0 = 330, JoystickButton2 = 332,
  }

  public enum TouchPhase { Began }

  public struct Touch {
    public Vector2 position { get; set; }
    public Vector2 deltaPosition { get; }
    public TouchPhase phase { get; set; }
  }

  public static class Input {
    public static bool GetKey(KeyCode key) => Engine.keysHeld.Contains(key) || Engine.keysDown.Contains(key);
    public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
    /// <summary>
    /// Only names ending in a number work, as joystick button N ("joystick button 2" gives
    /// JoystickButton2); others such as "space" throw FormatException, where Unity maps them to
    /// that key.
    /// </summary>
    public static bool GetKey(string name) => GetKey(KeyCode.JoystickButton0 + int.Parse(name.Substring(name.LastIndexOf(' ') + 1)));
    /// <summary>
    /// True only in the step of a click, as Engine.step clears it; Unity's GetMouseButton stays
    /// true while held.
    /// </summary>
    public static bool GetMouseButton(int button) => Engine.mouseDown[button];
    public static bool GetMouseButtonDown(int button) => Engine.mouseDown[button];
    public static bool anyKeyDown => Engine.keysDown.Count > 0 || Engine.mouseDown.Any(b => b);
    public static Vector3 mousePosition => Engine.mousePosition;
    public static Vector3 acceleration => Engine.acceleration;
    public static Touch[] touches => Engine.touches.ToArray();
    public static int touchCount => Engine.touches.Count;
    public static Touch GetTouch(int index) => Engine.touches[index];
    /// <summary>
    /// Gives the set value unsmoothed and 0 for an unknown axis, where Unity throws
    /// ArgumentException.
    /// </summary>
    public static float GetAxis(string axisName) => Engine.axes.TryGetValue(axisName, out var v) ? v : 0;
    public static float GetAxisRaw(string axisName) => GetAxis(axisName);
  }

  public enum ScreenOrientation { AutoRotation = 5 }

  public static class SleepTimeout {
    public const int NeverSleep = -1;
  }

  public static class Screen {
    public static int width => Engine.screenWidth;
    public static int height => Engine.screenHeight;
    public static float dpi => Engine.dpi;
    public static int sleepTimeout;
    public static ScreenOrientation orientation;
    public static bool autorotateToPortrait, autorotateToPortraitUpsideDown, autorotateToLandscapeLeft, autorotateToLandscapeRight;
  }

  public enum DeviceType { Handheld = 1, Desktop = 3 }

  public static class SystemInfo {
    public static DeviceType deviceType => Engine.deviceType;
    public static string deviceModel => Engine.deviceModel;
  }

  public enum LogType { Error, Warning = 2, Log, Exception }

  public static class Application {
    public delegate void LogCallback(string condition, string stackTrace, LogType type);
    public static event LogCallback logMessageReceived;
    internal static void logged(string message, string stackTrace, LogType type) => logMessageReceived?.Invoke(message, stackTrace, type);

    public static string loadedLevelName => Engine.loadedLevelName;
    public static void OpenURL(string url) => Engine.openedUrls.Add(url);
    public static void Quit() => Engine.quitRequested = true;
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
    public static void LogWarning(object message) => record("Warning", LogType.Warning, message);
    public static void LogError(object message) => record("Error", LogType.Error, message);
    public static void LogException(Exception exception) =>
      record("Exception", LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "");
  }
}

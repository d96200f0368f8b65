/*
 * Reports device traits from Unity's SystemInfo and Screen, InControl's device list and Droid.
 * Gamestick, Shield and Android TV detection are computed once, on first read, and then cached for
 * the app's lifetime. The other properties re-query their source on every read.
 */
using System;
using System.Linq;
using InControl;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Functional;
using Facebook;
using UnityEngine;

namespace Utils {
  public static class Device {
    static readonly Lazy<bool> _gamestick = F.lazy(() => deviceModel.Contains("gamestick"));
    /// <summary>
    /// True if the model name contains "shield" or any InControl UnityInputDevice uses the Shield
    /// profile. A controller connected after the first read does not change the cached result.
    /// </summary>
    static readonly Lazy<bool> _shield    =
      F.lazy(() => deviceModel.Contains("shield") || 
      InputManager.Devices.SelectMany(device => F.opt(device as UnityInputDevice).asEnum()).Any(device => device.Profile is NVidiaShieldAndroidProfile));
    static readonly Lazy<bool> _androidTv =
        F.lazy(() => InputManager.Devices.SelectMany(device => F.opt(device as UnityInputDevice).asEnum()).Any(device => device.Profile is AndroidTvGamepadProfile));

    public static bool isDesktop { get { return SystemInfo.deviceType == DeviceType.Desktop; } }
    /// <summary>
    /// Lowercased so the Contains checks above match regardless of case.
    /// </summary>
    static string deviceModel { get { return SystemInfo.deviceModel.ToLower(); } }
    public static bool isGamestick { get { return _gamestick.get; } }
    public static bool isShield    { get { return _shield   .get; } }
    public static bool isAndroidTv { get { return _androidTv.get; } }

    public static bool gamepad { get { return hasController; } }
    /// <summary>
    /// Counts every InControl device, so any connected device makes this true.
    /// </summary>
    public static bool hasController { get { return InputManager.Devices.Count != 0; } }

    public static float pixelDensity { get { return Screen.dpi; } }

    public static bool devBuild { get { return Debug.isDebugBuild; } }
    
    public static bool gamepadOnly { get { return !Droid.hasTouchscreen; } }
  }
}

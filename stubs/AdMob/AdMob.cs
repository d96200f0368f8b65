// Stand-in for the AdMob SDK: records what it is asked; no ad is ever received or ready.
using System;
using System.Collections.Generic;

public enum AdMobBanner { BANNER_320x50, BANNER_468x60, SMART_BANNER }

public enum AdMobLocation { BOTTOM, BOTTOM_CENTER }

public static class AdMob {
  public static readonly List<string> calls = new List<string>();

  public static Action receivedAdEvent;
  public static Action<string> failedToReceiveAdEvent;
  public static Action interstitialReceivedAdEvent;
  public static Action<string> interstitialFailedToReceiveAdEvent;

  public static void init(string publisherId, string otherPublisherId) { calls.Add("init " + publisherId + " " + otherPublisherId); }

  public static void createBanner(string adUnitId, string otherAdUnitId, AdMobBanner type, AdMobLocation location) {
    calls.Add("createBanner " + adUnitId + " " + otherAdUnitId + " " + type + " " + location);
  }

  public static void destroyBanner() { calls.Add("destroyBanner"); }

  public static void requestInterstital(string adUnitId, string otherAdUnitId) {
    calls.Add("requestInterstital " + adUnitId + " " + otherAdUnitId);
  }

  /// <summary>
  /// Always false; the SDK answers true once a requested interstitial has loaded.
  /// </summary>
  public static bool isInterstitalReady() { return false; }

  public static void displayInterstital() { calls.Add("displayInterstital"); }
}

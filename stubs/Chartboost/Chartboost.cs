// Stand-in for the Chartboost SDK: records what it is asked; nothing is ever cached or shown, so no event fires.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Chartboost {
  public class CBManager : MonoBehaviour {
    public static Action<string> didCacheInterstitialEvent;
    public static Action<string, string> didFailToLoadInterstitialEvent;
    public static Action<string> didShowInterstitialEvent;
    public static Action<string> didClickInterstitialEvent;
    public static Action<string> didCloseInterstitialEvent;
    public static Action<string> didDismissInterstitialEvent;
    public static Action didCacheMoreAppsEvent;
    public static Action<string> didFailToLoadMoreAppsEvent;
    public static Action didShowMoreAppsEvent;
    public static Action didClickMoreAppsEvent;
    public static Action didCloseMoreAppsEvent;
    public static Action didDismissMoreAppsEvent;
  }

  public static class CBBinding {
    public static readonly List<string> calls = new List<string>();

    public static void init(string appId, string appSignature) { calls.Add("init " + appId + " " + appSignature); }
    public static void cacheInterstitial(string location) { calls.Add("cacheInterstitial " + location); }
    /// <summary>
    /// Only recorded; the SDK displays a cached interstitial and raises CBManager's show and
    /// dismiss events.
    /// </summary>
    public static void showInterstitial(string location) { calls.Add("showInterstitial " + location); }
    public static void pause(bool paused) { calls.Add("pause " + paused); }
  }
}

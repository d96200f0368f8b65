// Stand-in for the Unity Ads SDK: records what it is asked; no ad can ever be shown, so no callback fires.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UnityAds : MonoBehaviour {
  public static readonly List<string> calls = new List<string>();

  public string gameIdForIOS, gameIdForAndroid;
  public bool debugModeEnabled, testModeEnabled;

  public void AwakeToStartChanged() { calls.Add("init " + gameIdForAndroid); }

  public static void setShowDelegate(Action action) {}
  public static void setHideDelegate(Action action) {}
  public static void setCampaignsAvailableDelegate(Action action) {}
  public static void setCampaignsFetchFailedDelegate(Action action) {}
  public static void setVideoStartedDelegate(Action action) {}
  public static void setVideoCompletedDelegate(Action<string, bool> action) {}

  public static bool canShowAds() { return false; }
  public static bool canShow() { return false; }

  public static bool show(string zoneId, string rewardItemKey = "") {
    calls.Add("show " + zoneId + " " + rewardItemKey);
    return false;
  }
}

// Stand-in for the Play Games bridge (com.beltelor.u3d_gps_bridge): a device without Play services; never connected, connect fails through callbacks.
using System;
using System.Collections.Generic;

namespace com.beltelor.u3d_gps_bridge {
  public class Callbacks {
    public Action OnConnected;
    public Action<int> OnConnectionFailed;
  }

  public class Client {
    const int SERVICE_MISSING = 1;
    public static readonly List<string> calls = new List<string>();

    public readonly Callbacks callbacks = new Callbacks();

    public bool supported { get { return false; } }
    public string serviceStatus { get { return "SERVICE_MISSING"; } }
    public bool connected { get { return false; } }

    public void connect() {
      calls.Add("connect");
      if (callbacks.OnConnectionFailed != null) callbacks.OnConnectionFailed(SERVICE_MISSING);
    }

    public void submitScore(string leaderboardId, int score) { calls.Add("submitScore " + leaderboardId + " " + score); }

    public void unlockAchievement(string achievementId) { calls.Add("unlockAchievement " + achievementId); }

    public bool showAchievements() {
      calls.Add("showAchievements");
      return false;
    }

    public bool showLeaderboard(string leaderboardId) {
      calls.Add("showLeaderboard " + leaderboardId);
      return false;
    }
  }
}

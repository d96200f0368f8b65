// Stand-in for Unity's engine (UnityEngine.SocialPlatforms): Game Center as a sign-in service that is not there (never authenticates, reports fail).
using System;

namespace UnityEngine.SocialPlatforms {
  /// <summary>
  /// ShowLeaderboardUI has an empty body here, unlike Unity's Game Center platform, which opens its
  /// leaderboard view; the local user's name and id are fixed empty strings.
  /// </summary>
  public enum TimeScope { AllTime = 2 }

  public interface IUserProfile {
    string userName { get; }
    string id { get; }
  }

  public interface ILocalUser : IUserProfile {
    bool authenticated { get; }
    void Authenticate(Action<bool> callback);
  }

  public interface IScore { }

  public interface IAchievement {
    string id { get; set; }
    double percentCompleted { get; set; }
    void ReportProgress(Action<bool> callback);
  }
}

namespace UnityEngine.SocialPlatforms.GameCenter {
  public class GameCenterPlatform {
    class LocalUser : ILocalUser {
      public string userName => "";
      public string id => "";
      public bool authenticated => false;
      public void Authenticate(Action<bool> callback) => callback(false);
    }
    class Achievement : IAchievement {
      public string id { get; set; }
      public double percentCompleted { get; set; }
      public void ReportProgress(Action<bool> callback) => callback(false);
    }

    readonly ILocalUser user = new LocalUser();
    public ILocalUser localUser => user;
    public IAchievement CreateAchievement() => new Achievement();
    public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
    public static void ShowLeaderboardUI(string leaderboardID, TimeScope timeScope) { }
  }
}

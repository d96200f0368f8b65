using Data;
using Utils;

namespace Analytics.Data {
  /// <summary>
  /// The result of the level being played, read from LevelState and GeneralInfo when built.
  /// </summary>
  public class Level {
    public readonly GameMode gameMode;
    public readonly int coins, score, robot, skin;
    /// <summary>
    /// Seconds played; timeS is the same in whole seconds.
    /// </summary>
    public readonly float time;
    public readonly int timeS;
    public readonly Controls.Kind controls;

    public Level(GameMode gameMode) {
      this.gameMode = gameMode;
      coins = LevelState.coinsCollected;
      score = LevelState.points;
      time = LevelState.levelTime;
      timeS = (int) time;
      controls = GeneralInfo.controls;
      robot = GeneralInfo.activeRobot;
      skin = GeneralInfo.activeBall[robot];
    }

    public string levelStr() { return Utils.levelStr(gameMode); }
  }
}

using com.beltelor.TLPLib.Reactive;
using Data;

namespace Utils {
  /// <summary>
  /// State of the level being played. refreshInfo starts every level from zero.
  /// </summary>
  public static class LevelState {
    /// <summary>
    /// No level carries objectives or point values of its own, so every level shares this rule:
    /// a coin or a key is worth pointsPerPickup points; a level is meant to take secondsToFinish
    /// seconds; silver asks for the time bonus earned by finishing in secondsToFinish (5000) and
    /// gold for the one earned by finishing in half of it (7500).
    /// </summary>
    const int pointsPerPickup = 100;
    public const int secondsToFinish = 60, pointsForSilver = 5000, pointsForGold = 7500;

    public static int points, pointsForTime, coinsCollected, keysCollected;
    public static readonly IRxRef<float> levelTimeRef = RxRef.a(0f);
    public static readonly Subject<bool> gamePauseEvent = new Subject<bool>();

    public static float levelTime {
      get { return levelTimeRef.value; }
      set { levelTimeRef.value = value; }
    }

    public static void refreshInfo(LevelGameMode lgm) {
      points = pointsForTime = coinsCollected = keysCollected = 0;
      levelTime = 0;
    }

    /// <summary>
    /// Collected coins are paid into the player's total at once.
    /// </summary>
    public static void collectCoin(int n) {
      coinsCollected += n;
      points += n * pointsPerPickup;
      GeneralInfo.totalCoins += n;
    }

    public static void collectKey() {
      keysCollected++;
      points += pointsPerPickup;
    }

    /// <summary>
    /// Scene names number worlds from 1, as LevelTester parses them: world index 2, level 7 is
    /// "Level3_7".
    /// </summary>
    public static string getSceneName(int world, int level) {
      return $"Level{world + 1}_{level}";
    }

    public static string getSceneName(LevelGameMode lgm) {
      return getSceneName(lgm.world, lgm.level);
    }
  }
}

/*
 * Checks the progress kept by GeneralInfo and Highscores: stars, coin awards, diamond conversion,
 * skin and robot purchases, world unlocks, level counters, leaderboard submissions, achievement
 * retries and analytics events. restart() followed by GeneralInfo.prepare() stands for a new
 * session that reads saved data back, so values asserted after it show what was persisted; fresh()
 * starts from nothing. Analytics output is read from the GA.API.Design.events and Client.hits
 * lists, which the tests clear before the step they inspect.
 */
using System.Collections.Generic;
using System.Linq;
using com.beltelor.GoogleAnalytics;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using Data;
using Menu;
using Menu.Screens;
using UnityEngine;
using UnityEngine.StandIn;
using Utils;
using Xunit;
using static Harness;
using Level = Analytics.Data.Level;

public class ProgressTests {
  /// <summary>
  /// Wraps a world and level index in the analytics Level for a LevelGameMode, and returns whether
  /// the new star count earned an award.
  /// </summary>
  static bool stars(int world, int level, int stars) =>
    GeneralInfo.setStarsAndCheckForAward(new Level(new LevelGameMode(world, level)), stars);

  [Fact]
  public void starsOnlyRiseAndThreeStarsPayOnce() {
    fresh();
    GeneralInfo.prepare();
    // Two stars, then one: the lower count neither awards nor overwrites the stored 2.
    Assert.False(stars(0, 1, 2));
    Assert.False(stars(0, 1, 1));
    Assert.Equal(2, GeneralInfo.getStars(0, 1));
    Assert.Equal(0, GeneralInfo.totalCoins);
    // The first three-star result pays 300 coins. Repeating it pays nothing, and an endless-mode
    // level never awards.
    Assert.True(stars(0, 1, 3));
    Assert.Equal(300, GeneralInfo.totalCoins);
    Assert.False(stars(0, 1, 3));
    Assert.False(GeneralInfo.setStarsAndCheckForAward(
      new Level(new EndlessGameMode(RxRef.a(F.none<GameFBScores>()), 0)), 3));
    // After the restart, level (0,1) still has 3 stars and the 300 coins, and an untouched level
    // reads 0 stars.
    restart();
    GeneralInfo.prepare();
    Assert.Equal(300, GeneralInfo.totalCoins);
    Assert.Equal(3, GeneralInfo.getStars(0, 1));
    Assert.Equal(0, GeneralInfo.getStars(0, 2));
  }

  [Fact]
  public void diamondsBecomeCoinsOnce() {
    fresh();
    PlayerPrefs.SetInt("totalDiamonds", 2);
    PlayerPrefs.SetInt("totalCoins", 50);
    PlayerPrefs.Save();
    GeneralInfo.prepare();
    // Each diamond is worth 300 coins here: 50 + 2 × 300 = 650. The same total after a restart
    // shows the diamonds are not converted a second time.
    Assert.Equal(650, GeneralInfo.totalCoins);
    restart();
    GeneralInfo.prepare();
    Assert.Equal(650, GeneralInfo.totalCoins);
  }

  [Fact]
  public void skinsAndRobotsAreBoughtOnlyWithEnoughCoins() {
    fresh();
    GeneralInfo.prepare();
    // Skin 1 of robot 2 is free; skin 4 of robot 1 needs coins.
    Assert.False(GeneralInfo.skinLocked(2, 1));
    Assert.True(GeneralInfo.skinLocked(1, 4));
    GeneralInfo.totalCoins = 1499;
    // 1499 coins fail and coinsNeededForSkinUnlock reports a gap of 1, so the skin costs 1500. The
    // coins are kept when the purchase fails.
    Assert.False(GeneralInfo.unlockSkin(1, 4));
    Assert.Equal(1, GeneralInfo.coinsNeededForSkinUnlock(4));
    Assert.True(GeneralInfo.skinLocked(1, 4));
    Assert.Equal(1499, GeneralInfo.totalCoins);
    GeneralInfo.totalCoins = 1500;
    Assert.True(GeneralInfo.unlockSkin(1, 4));
    Assert.False(GeneralInfo.skinLocked(1, 4));
    Assert.Equal(0, GeneralInfo.totalCoins);
    Assert.Equal(4, GeneralInfo.activeBall[1]);
    // Buying an owned skin again returns true without charging, since the coins stay at 0.
    Assert.True(GeneralInfo.unlockSkin(1, 4));

    // With 0 coins robot 2 stays locked and 5000 short. Robot 3 costs 7500, since 7600 - 7500 =
    // 100, and a repeat unlock charges nothing.
    Assert.False(GeneralInfo.unlockRobot(2));
    Assert.True(GeneralInfo.robotLocked(2));
    Assert.Equal(5000, GeneralInfo.coinsNeededForRobotUnlock(2));
    GeneralInfo.totalCoins = 7600;
    Assert.True(GeneralInfo.unlockRobot(3));
    Assert.Equal(100, GeneralInfo.totalCoins);
    Assert.True(GeneralInfo.unlockRobot(3));
    Assert.Equal(100, GeneralInfo.totalCoins);

    restart();
    GeneralInfo.prepare();
    // After the restart robot 3 is still bought and active with its skin 1, and robot 1 keeps skin
    // 4.
    Assert.False(GeneralInfo.robotLocked(3));
    Assert.Equal(3, GeneralInfo.activeRobot);
    Assert.Equal(1, GeneralInfo.activeBall[3]);
    Assert.Equal(4, GeneralInfo.activeBall[1]);
    Assert.Equal(100, GeneralInfo.totalCoins);
  }

  [Fact]
  public void worldsUnlockAfterTenStarredLevelsAndMasteryNeedsThreeStarsEverywhere() {
    fresh();
    GeneralInfo.prepare();
    // Worlds up to index 2 are open from the start.
    Assert.True(GeneralInfo.worldUnlocked(2));
    Assert.False(GeneralInfo.worldUnlocked(3));
    GeneralInfo.selectedWorld = 0;
    // Nine starred levels are one short. The tenth may be any level, here 15, not only one of the
    // first ten.
    for (var level = 1; level <= 9; level++) stars(0, level, 1);
    GeneralInfo.checkWorldUnlock();
    Assert.False(GeneralInfo.worldUnlocked(3));
    stars(0, 15, 1);
    GeneralInfo.checkWorldUnlock();
    Assert.True(GeneralInfo.worldUnlocked(3));
    Assert.False(GeneralInfo.worldUnlocked(4));

    // Worlds 1 to 4 get ten starred levels and world 5 gets nine, which keeps world 6 locked until
    // a tenth level of world 5 is starred.
    for (var world = 1; world <= 5; world++)
      for (var level = 1; level <= (world == 5 ? 9 : 10); level++) stars(world, level, 1);
    GeneralInfo.checkWorldUnlock();
    Assert.False(GeneralInfo.worldUnlocked(6));
    stars(5, 10, 1);
    GeneralInfo.checkWorldUnlock();
    Assert.True(GeneralInfo.worldUnlocked(6));

    // World 5 counts as mastered after levels 1 to 14 at three stars, while world 0 also needs
    // level 15.
    for (var level = 1; level <= 14; level++) { stars(0, level, 3); stars(5, level, 3); }
    Assert.False(GeneralInfo.checkMasteryAchievement(0));
    Assert.True(GeneralInfo.checkMasteryAchievement(5));
    stars(0, 15, 3);
    Assert.True(GeneralInfo.checkMasteryAchievement(0));
    // Each first three-star result pays 300: 14 levels in world 0, then its level 15, then 14 in
    // world 5, for 8700 coins in all.
    Assert.Equal(14 * 300 + 300 + 14 * 300, GeneralInfo.totalCoins);
  }

  [Fact]
  public void levelStateCountsCoinsIntoTheTotalAndANewLevelStartsFromZero() {
    fresh();
    startMenu();
    GeneralInfo.totalCoins = 5;
    // hackCoins puts 100000 coins in the level state and adds them to the total (5 + 100000);
    // points are 100 per coin.
    GeneralInfo.hackCoins();
    Assert.Equal(100000, LevelState.coinsCollected);
    Assert.Equal(100005, GeneralInfo.totalCoins);
    Assert.Equal(100000 * 100, LevelState.points);

    var built = new List<string>();
    // The builder key uses the world index plus one and the level number, so world 2 level 7 loads
    // "Level3_7". The list records that it was built exactly once.
    Engine.sceneBuilders["Level3_7"] = () => {
      built.Add("Level3_7");
      var world = new GameObject("World") { tag = "World" };
      world.AddComponent<BoxCollider>();
    };
    GeneralInfo.unlockLevel(2, 7);
    MenuBehaviour.menu.screen = new LevelSelection(screen, 2, 1);
    frames();
    click("level07");
    frames(3);
    Assert.Equal(new[] { "Level3_7" }, built);
    Assert.IsType<LevelStart>(screen);
    // The new level starts with points and coins at 0, while the saved total is untouched.
    Assert.Equal(0, LevelState.points + LevelState.coinsCollected);
    Assert.Equal(100005, GeneralInfo.totalCoins);
    Assert.True(drew("Hazard Level 7"));
  }

  [Fact]
  public void highscoresKeepTheBestScoreAndTheLowestTime() {
    fresh();
    var hs = Highscores.Highscores.Instance;
    var level = new LevelGameMode(1, 2);
    // A higher score and a lower time each count as better on their own; the first entry is better
    // on both.
    var r = hs.register(level, 500, 42.5f);
    Assert.True(r.isBetterScore && r.isBetterTime);
    r = hs.register(level, 400, 40f);
    Assert.True(!r.isBetterScore && r.isBetterTime);
    r = hs.register(level, 600, 50f);
    Assert.True(r.isBetterScore && !r.isBetterTime);
    r = hs.register(new LevelGameMode(1, 3), 250, 60f);
    Assert.True(r.isBetterScore && r.isBetterTime);
    // 850 is the sum of the best scores for world 1, 600 for level 2 and 250 for level 3, sent to
    // the world's board.
    Assert.Contains(Engine.log, l => l.Contains("submit score 850 for leaderboard ") && l.Contains(".lb_w1_score because"));
    restart();
    // The records survive a restart: 600 and 40 only tie the stored bests and are not better,
    // while 39.99 is a better time.
    r = Highscores.Highscores.Instance.register(level, 600, 40f);
    Assert.True(!r.isBetterScore && !r.isBetterTime);
    r = Highscores.Highscores.Instance.register(level, 100, 39.99f);
    Assert.True(!r.isBetterScore && r.isBetterTime);
    // The log does not carry over a restart (see the achievement test), so this line comes from
    // the registrations above and goes to the overall board.
    Assert.Contains(Engine.log, l => l.Contains("submit score 850 for leaderboard ") && l.Contains(".lb_score because"));
  }

  [Fact]
  public void failedAchievementIsRetriedAfterARestart() {
    fresh();
    var failed = "Cannot complete achievement " + Achievement.Die100Times.id + " because";
    // In this harness the achievement call fails and logs one failure line.
    Highscores.Highscores.Instance.achieve(Achievement.Die100Times);
    Assert.Single(Engine.log, l => l.Contains(failed));
    // restart() clears the log, and merely reading Instance retries the pending achievement, which
    // logs the failure again. After fresh() nothing is pending, so there is no retry.
    restart();
    Assert.DoesNotContain(Engine.log, l => l.Contains(failed));
    Assert.NotNull(Highscores.Highscores.Instance);
    Assert.Single(Engine.log, l => l.Contains(failed));
    fresh();
    Assert.NotNull(Highscores.Highscores.Instance);
    Assert.DoesNotContain(Engine.log, l => l.Contains(failed));
  }

  [Fact]
  public void analyticsEventsReachBothBackendsWithTheirIds() {
    fresh();
    GeneralInfo.prepare();
    GA.API.Design.events.Clear();
    Client.hits.Clear();
    GeneralInfo.hackCoins();
    // Reaching three stars on world 0 level 4 reports each of stars 1, 2 and 3 once.
    Assert.True(stars(0, 4, 3));
    // There are nine design events: for each star, one per metric in the order score, time, coins.
    // The first star's values are 10000000 points (100000 coins × 100), time 0 and 100000 coins.
    Assert.Equal(
      new[] { 1, 2, 3 }.SelectMany(s => new[] { "score", "time", "coins" }.Select(v => $"level:star-unlocked:w0-l4:Touch:{s}:{v}")),
      GA.API.Design.events.Select(e => (string)e[0]));
    Assert.Equal(new object[] { 10000000f, 0f, 100000f }, GA.API.Design.events.Take(3).Select(e => e[1]));
    // The other backend gets two hits per star, a level hit and a "N stars" hit, all with category
    // "level" and action "stars-unlocked".
    Assert.Equal(6, Client.hits.Count);
    Assert.Equal(new[] { "w0-l4", "w0-l4:1 stars", "w0-l4", "w0-l4:2 stars", "w0-l4", "w0-l4:3 stars" }, Client.hits.Select(h => (string)h[3]));
    Assert.All(Client.hits, h => Assert.Equal(new object[] { "event", "level", "stars-unlocked" }, h.Take(3)));
    // Metrics come in the order coins, points, time, and the dimensions carry the input mode and
    // two "1" values.
    Assert.Equal(new uint[] { 100000, 10000000, 0 }, ((IDictionary<IMetric, uint>)Client.hits[0][5]).Values);
    Assert.Equal(new[] { "Touch", "1", "1" }, ((IDictionary<IDimension, string>)Client.hits[0][6]).Values);

    GA.API.Design.events.Clear();
    Client.hits.Clear();
    // Setting soundOn on its own emits one event to each backend.
    GeneralInfo.soundOn = false;
    Assert.Equal("sound:disabled", Assert.Single(GA.API.Design.events)[0]);
    Assert.Equal(new object[] { "event", "options", "sound", "disabled" }, Assert.Single(Client.hits).Take(4));
  }
}

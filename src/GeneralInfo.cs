/*
 * Keeps the game's player progress and options as static state, mostly stored in PlayerPrefs under
 * keys built by private name helpers, so readers and writers share one key format. prepare() must
 * run once at startup: it loads coins, the per-robot active skins, the active robot and the sound
 * and music flags into static fields, and grants the starting unlocks. Level stars written by
 * setStarsAndCheckForAward feed checkWorldUnlock, getTotalStars and checkMasteryAchievement.
 * Purchases in unlockSkin and unlockRobot read and lower totalCoins, whose setter saves every
 * change, then equip the result through setActiveBall.
 */
using System;
using System.Linq;
using Analytics.Data;
using com.beltelor.TLPLib.Functional;
using Matching = com.beltelor.TLPLib.Functional.Matching;
using Data;
using UnityEngine;
using Utils;
using Screen = UnityEngine.Screen;
using Object = UnityEngine.Object;

public static class GeneralInfo {
  public const string LABEL_ENDLESS = "Challenge";

  public const string TAG_PLAYER = "veik";
  public const string TAG_MENU = "Menu";
  public const string TAG_LIGHTS = "Lights";
  public const string TAG_WORLD = "World";
  public const string TAG_ENDLESS_W1 = "platformRoot";
  public const string TAG_ENDLESS_W2 = "platformRootw2";
  public const string TAG_ENDLESS_W3 = "platformRootw3";
  public const string TAG_ENDLESS_GATE = "EndlessGate";
  /// <summary>
  /// The four player layers are consecutive, 10 to 13, and playerIdxToLayer maps player indices 0
  /// to 3 onto them.
  /// </summary>
  public const int LAYER_PLAYER0 = 10;
  public const int LAYER_PLAYER1 = 11;
  public const int LAYER_PLAYER2 = 12;
  public const int LAYER_PLAYER3 = 13;

  private const string PROP_SOUND_ON = "soundOn";
  private const string PROP_MUSIC_ON = "musicOn";
  private const string PROP_DIAMONDS = "totalDiamonds";
  private const string PROP_COINS = "totalCoins";
  private const string PROP_UPG_TELEPORTER = "upgrade-teleporter-level";
  private const string PROP_UPG_2X_COINS = "upgrade-2x-coins";
  private const string FACEBOOK = "facebook";
  private const string TWITTER = "twitter";
  private const string GOOGLE = "google";
  private const string PREF_ACTIVE_ROBOT = "activeRobot";
  private const int UNLOCK_SHIFT = 3;
  public static int selectedWorld;

  private static bool _useTiltControls;
  private static int _totalCoins;
  public static Vector3 hackedRotation;

  static bool prepared = false;

  /// <summary>
  /// Indexed by robot number. prepare() fills slots 1 to 3 and never fills slot 0; the array is
  /// null until prepare() runs.
  /// </summary>
  public static int[] activeBall;
  public static int activeRobot;

  public const int COINS_FOR_FOLLOWING = 250;
  public const int LEVELS_TO_UNLOCK_NEXT_WORLD = 10;
  public const int COINS_FOR_ZETIUM = 300;
  public const int WORLD_COUNT = 6;
  public const int SKYBOX_COUNT = 4;
  public const int LEVEL_PER_WORLD_COUNT = 15;
  public const int BONUS_WORLD_INDEX = 6;
  public const int MAX_PLAYERS = 4;

  public static readonly int[] COINS_FOR_UNLOCK = new[] { 25, 50, 75, 100, 150, 200 };
  public static bool StartedFromLevel = false;

  public static float expAcc = 2.32f;
  public static float maxAcc = 1.5f;
  public static float baseAcc = 1.011f;
  public static float powAcc = 32f;
  public static float dedAcc = 0.8f;

  /// <summary>
  /// Only indices 0 to 3 are accepted. MAX_PLAYERS itself (4) throws, so callers must pass a
  /// zero-based index.
  /// </summary>
  public static int playerIdxToLayer(int player) {
    switch (player) {
      case 0: return LAYER_PLAYER0;
      case 1: return LAYER_PLAYER1;
      case 2: return LAYER_PLAYER2;
      case 3: return LAYER_PLAYER3;
      default:
        throw new ArgumentException($"Unsupported player index: {player}");
    }
  }

  /// <summary>
  /// Worlds 3 to 5 are the second versions of worlds 0 to 2, matching the offset of 3 in
  /// worldToUnlock. Index 6 equals BONUS_WORLD_INDEX.
  /// </summary>
  public static string getWorldName(int wrld) {
    switch (wrld) {
      case 0: return "Haste";
      case 1: return "Puzzle";
      case 2: return "Hazard";
      case 3: return "Haste 2";
      case 4: return "Puzzle 2";
      case 5: return "Hazard 2";
      case 6: return "Bonus";
      default: throw new ArgumentException("Unknown world " + wrld);
    }
  }

  /// <summary>
  /// Stays true until all three follow flags have been set.
  /// </summary>
  public static bool hasUnfollowedNetwork {
    get { return !likedFacebook || !followedTwitter || !followedGooglePlus; }
  }

  //-------------------------------------------------------------------------------------
  // facebook
  //-------------------------------------------------------------------------------------

  public static bool likedFacebook {
    // A missing key reads as 0, and only a stored value of exactly 1 counts as liked.
    get { return PlayerPrefs.GetInt(FACEBOOK, 0) == 1; }
  }

  //-------------------------------------------------------------------------------------
  // twitter
  //-------------------------------------------------------------------------------------

  public static bool followedTwitter {
    get { return PlayerPrefs.GetInt(TWITTER, 0) == 1; }
  }

  //-------------------------------------------------------------------------------------
  // google
  //-------------------------------------------------------------------------------------

  public static bool followedGooglePlus {
    get { return PlayerPrefs.GetInt(GOOGLE, 0) == 1; }
  }

  public static void followTwitter() {
    PlayerPrefsExts.SetIntAndSave(TWITTER, 1);
  }

  //-------------------------------------------------------------------------------------
  // facebook
  //-------------------------------------------------------------------------------------

  public static void followFacebook() {
    PlayerPrefsExts.SetIntAndSave(FACEBOOK, 1);
  }


  //-------------------------------------------------------------------------------------
  // google
  //-------------------------------------------------------------------------------------
  public static void followGoogle() {
    PlayerPrefsExts.SetIntAndSave(GOOGLE, 1);
  }

  /// <summary>
  /// Gets past level starts for specified level.
  /// </summary>
  /// <param name="world">World index.</param>
  /// <param name="level">Level index.</param>
  /// <returns>Starts past level has. 1-3, or 0 when didn't try to complete the level yet.</returns>
  public static int getStars(int world, int level) {
    return PlayerPrefs.GetInt(starsPrefName(world, level), 0);
  }

  /// <summary>
  /// Sets past level starts for specified level.
  /// 
  /// New starts are applied only if they're higher then previous starts. So you can't "cheat" and complete level
  /// first time with 0 lives, and after then level with 4 lives and get starts for 4 lives.
  /// </summary>
  /// <param name="data">What level to update starts of.</param>
  /// <param name="stars">How many stars has been earned.</param>
  /// <returns>True when player has gained third start first time.</returns>
  public static bool setStarsAndCheckForAward(Level data, int stars) {
    // levelGM is optional. Non-level modes map to nothing, so getOrElse returns false and no
    // stars, coins or analytics are written.
    return data.gameMode.levelGM.map(lgm => {
      var oldStarCount = getStars(lgm.world, lgm.level);

      // A result equal to or below the stored count changes nothing, so replaying a level cannot
      // award again. Otherwise analytics gets one event per newly reached star; for example, going
      // from 1 to 3 stars reports stars 2 and 3.
      if (oldStarCount >= stars) {
        return false;
      }

      {
        // Analytics.
        for (var i = oldStarCount + 1; i <= stars; i++)
          Analytics.instance.get.design.levelStarUnlocked(data, i);
      }

      var prefName = starsPrefName(lgm.world, lgm.level);
      PlayerPrefsExts.SetIntAndSave(prefName, stars);
      // The count must be exactly 3. Because the early return needs the old count to be lower,
      // this runs only the first time a level reaches 3 stars. It adds 300 coins through the
      // saving totalCoins setter.
      if (stars == 3) {
        totalCoins += COINS_FOR_ZETIUM;
        return true;
      }
      return false;
    }).getOrElse(false);
  }

  private static string starsPrefName(int world, int level) {
    // For example, world 2, level 7 gives "stars_w2_lvl7". Levels are counted from 1 in every
    // caller here.
    return $"stars_w{world}_lvl{level}";
  }

  /// <summary>
  /// Returns true if level world master path is completed.
  /// </summary>
  public static bool checkMasteryAchievement(int world) {
    // For world 5 the last level is left out, so a count of 15 checks levels 1 to 14.
    var levelCount = LevelInfo.getLevelCount(world);
    if (world == 5) levelCount--;
    // Every checked level needs exactly 3 stars. A level count of 0 gives an empty range, and All
    // returns true for that.
    return Enumerable.Range(1, levelCount).All(level => getStars(world, level) == 3);
  }

  public static void hackCoins() {
    LevelState.collectCoin(100000);
  }

  /// <summary>
  /// Is specific level unlocked?
  /// </summary>
  public static bool getUnlocked(int world, int level) {
    // A missing key reads as 0, so every level starts locked until unlockLevel or prepare() writes
    // 1.
    return PlayerPrefs.GetInt(unlockedLevelPrefName(world, level), 0) == 1;
  }

  /// <summary>
  /// Unlocks level.
  /// </summary>
  public static void unlockLevel(int world, int level) {
    PlayerPrefsExts.SetIntAndSave(unlockedLevelPrefName(world, level), 1);
  }

  private static string unlockedLevelPrefName(int world, int level) {
    return $"unlocked_w{world}_lvl{level}";
  }

  /// <summary>
  /// Unlocks world.
  /// </summary>
  public static void unlockWorld(int world) {
    PlayerPrefsExts.SetIntAndSave(unlockedWorldPrefName(world), 1);
  }

  private static string unlockedWorldPrefName(int world) {
    return $"unlocked_w{world}";
  }

  /// <summary>
  /// Is specific world type unlocked?
  /// </summary>
  public static bool worldUnlocked(int world) {
    return PlayerPrefs.GetInt(unlockedWorldPrefName(world), 0) == 1;
  }

  /// <summary>
  /// The prepared flag makes repeat calls return at once, so the session starts and the stored
  /// values load only once per run.
  /// </summary>
  public static void prepare() {
    if (prepared) return;
    prepared = true;
    Screen.autorotateToLandscapeRight = true;
    Screen.autorotateToLandscapeLeft = true;
    Screen.autorotateToPortraitUpsideDown = false;
    Screen.autorotateToPortrait = false;
    Screen.orientation = ScreenOrientation.AutoRotation;

    Analytics.instance.get.startSession();

    // Level 1 of worlds 0 to 6 and worlds 0 to 2 are unlocked on every launch. Writing 1 again is
    // harmless, so existing progress is kept.
    for (var i = 0; i <= BONUS_WORLD_INDEX; i++)
      unlockLevel(i, 1);
    for (var i = 0; i <= 2; i++)
      unlockWorld(i);

    // Prepare soft currencies.
    totalCoins = PlayerPrefs.GetInt(PROP_COINS, 0);
    // Converts any stored diamonds into coins at 300 each, so 2 diamonds add 600. The diamond
    // count is then set to 0 so the conversion is not repeated.
    var diamonds = PlayerPrefs.GetInt(PROP_DIAMONDS, 0);
    if (diamonds > 0) {
      totalCoins += diamonds * COINS_FOR_ZETIUM;
      PlayerPrefs.SetInt(PROP_DIAMONDS, 0);
    }

    // Prepare balls
    activeBall = new int[4];
    // Each robot 1 to 3 defaults to skin 1 when no choice has been stored.
    for (var i = 1; i <= 3; i++)
      activeBall[i] = PlayerPrefs.GetInt("activeBall" + i, 1);
    activeRobot = currentRobot;

    // Prepare general options
    _soundOn = PlayerPrefs.GetInt(PROP_SOUND_ON, 1) == 1;
    // Sound and music default to on when they were never stored.
    _musicOn = PlayerPrefs.GetInt(PROP_MUSIC_ON, 1) == 1;

    // Tutorial progress is kept only in memory, so it starts cleared on each run.
    resetTutors();

    // unlock skins
    for (var i = 1; i <= 3; i++)
      setSkinUnlocked(i, 1);
    // Together with the loop above, this gives each robot 1 to 3 its skin 1 and unlocks robot 1,
    // so the default activeBall and activeRobot values point at owned items.
    setRobotUnlocked(1);
  }

  public static int getSkinPrice(int skinNr) {
    // Price tiers: skins 1 to 3 cost 800, skins 4 to 6 cost 1500, and 7 upward cost 2000. A value
    // of 0 or below also falls in the 800 tier. The price depends only on the skin number, not the
    // robot.
    if (skinNr < 4) return 800;
    if (skinNr < 7) return 1500;
    return 2000;
  }

  public static int getRobotPrice(int robotNr) {
    // Only robots 2 and 3 have a price. Robot 1, and any other number, costs 0.
    switch (robotNr) {
      case 2: return 5000;
      case 3: return 7500;
      default: return 0;
    }
  }

  public static int getTotalStars(int world) {
    // Adds stars over levels 1 to 15, so the most a world can reach is 45.
    return Enumerable.Range(1, LEVEL_PER_WORLD_COUNT).Sum(lvl => getStars(world, lvl));
  }

  public static int getUnlockStars(int idx) {
    // For example, idx 1 gives 15, idx 2 gives 30 + 2 = 32, and idx 3 gives 45 + 4 = 49.
    return idx * LEVEL_PER_WORLD_COUNT + (idx - 1) * 2;
  }

  /// <summary>
  /// Pairs each base world 0 to 2 with its second version 3 to 5. worldThatUnlocks reverses the
  /// pairing.
  /// </summary>
  public static int worldToUnlock(int world) { return world + 3; }
  public static int worldThatUnlocks(int world) { return world - 3; }

  public static void checkWorldUnlock() {
    // A world qualifies when at least 10 of its 15 levels have any star at all, not necessarily 3.
    Func<int, bool> levelCheck = (world) => { 
      var starredLevels = Enumerable.Range(1, LEVEL_PER_WORLD_COUNT).Count(i => getStars(world, i) > 0);
      return starredLevels >= LEVELS_TO_UNLOCK_NEXT_WORLD;
    };

    // Only a base world (0 to 2) unlocks its pair, and only the currently selected world is
    // checked on each call.
    if (selectedWorld < 3) {
      var toUnlock = worldToUnlock(selectedWorld);
      if (!worldUnlocked(toUnlock) && levelCheck(selectedWorld)) {
        unlockWorld(toUnlock);
      }
    }

    // The bonus world needs worlds 1 through 5 to qualify, since Range(1, 5) yields 1 to 5. World
    // 0 is not part of this check.
    if (!worldUnlocked(GeneralInfo.BONUS_WORLD_INDEX) && Enumerable.Range(1, 5).All(levelCheck)) {
      unlockWorld(GeneralInfo.BONUS_WORLD_INDEX);
    }
  }

  /// <summary>
  /// Is this ball locked?
  /// </summary>
  public static bool skinLocked(int robotNr, int skinNr) {
    // The stored value means unlocked: 1 is owned, and a missing key (0) counts as locked.
    return PlayerPrefs.GetInt(skinLockedPrefName(robotNr, skinNr), 0) == 0;
  }

  /// <summary>
  /// Unlocks ball.
  /// </summary>
  private static void setSkinUnlocked(int robotNr, int skinNr) {
    PlayerPrefsExts.SetIntAndSave(skinLockedPrefName(robotNr, skinNr), 1);
  }

  /// <summary>
  /// Returns true if ball is already unlocked or has been bought now.
  /// </summary>
  public static bool unlockSkin(int robotNr, int skinNr) {
    // This refuses only when the skin is both unaffordable and still locked, so an owned skin
    // reaches the next check even with zero coins.
    if (totalCoins < getSkinPrice(skinNr) && skinLocked(robotNr, skinNr)) {
      return false;
    }

    if (!skinLocked(robotNr, skinNr)) {
      return true;
    }

    // Deducts the price, stores the unlock and equips the skin. setActiveBall writes into
    // activeBall, so prepare() must have run.
    totalCoins -= getSkinPrice(skinNr);
    setSkinUnlocked(robotNr, skinNr);
    setActiveBall(robotNr, skinNr);
    return true;
  }

  private static string skinLockedPrefName(int robot, int skin) {
    return $"ballr{robot}s{skin}";
  }

  /// <summary>
  /// Is this robot locked?
  /// </summary>
  public static bool robotLocked(int robotNr) {
    return PlayerPrefs.GetInt(unlockRobotPrefName(robotNr), 0) == 0;
  }

  /// <summary>
  /// Unlocks robot.
  /// </summary>
  private static void setRobotUnlocked(int robotNr) {
    PlayerPrefsExts.SetIntAndSave(unlockRobotPrefName(robotNr), 1);
  }

  /// <summary>
  /// Returns true on robot is already unlocked
  /// </summary>
  public static bool unlockRobot(int robotNr) {
    // Robot 1 costs 0, so it never fails the affordability check.
    var price = getRobotPrice(robotNr);
    if (totalCoins < price && robotLocked(robotNr)) {
      return false;
    }

    if (!robotLocked(robotNr)) {
      return true;
    }

    totalCoins -= price;
    setRobotUnlocked(robotNr);
    // A newly bought robot is equipped with its skin 1.
    setActiveBall(robotNr, 1);
    return true;
  }

  private static string unlockRobotPrefName(int robot) {
    return "robot" + robot;
  }

  public static int coinsNeededForRobotUnlock(int robotNr) {
    var price = getRobotPrice(robotNr);
    // Clamped at zero. For example, price 5000 with 6000 coins gives 0, and with 1200 coins gives
    // 3800.
    return Math.Max(price - totalCoins, 0);
  }

  public static int coinsNeededForSkinUnlock(int skinNr) {
    var price = getSkinPrice(skinNr);
    // Gives the same clamped result as the robot version, using the skin's tier price.
    return price > totalCoins ? price - totalCoins : 0;
  }

  /// <summary>
  /// Are tilt controls activated?
  /// </summary>
  public static bool useTiltControls { get { return controls == Controls.Kind.Tilt; } }

  /// <summary>
  /// A connected gamepad overrides the chosen control mode. The setter only reacts to Tilt and
  /// Touch, so assigning Gamepad leaves the stored flag unchanged. The flag lives only in memory.
  /// </summary>
  public static Controls.Kind controls {
    get {
      if (Device.gamepad) { return Controls.Kind.Gamepad; }
      return _useTiltControls 
        ? Controls.Kind.Tilt 
        : Controls.Kind.Touch;
    }
    set {
      switch (value) {
        case Controls.Kind.Tilt: _useTiltControls = true; break;
        case Controls.Kind.Touch: _useTiltControls = false; break;
      }
    }
  }

  #region Tutorial

  public static bool tutIsPassed(int tNr) {
    // tNr must be between 0 and 8, since any other index throws IndexOutOfRangeException.
    return tutPassed[tNr];
  }

  public static void passTutor(int tNr) {
    tutPassed[tNr] = true;
  }

  /// <summary>
  /// Has 9 entries, and resetTutors clears only entries 1 to 8, so entry 0 keeps its value.
  /// </summary>
  private static bool[] tutPassed = new bool[9];

  public static void resetTutors() {
    for (int i = 1; i < 9; i++) tutPassed[i] = false;
  }

  #endregion;

  #region General settings

  private static bool _soundOn = true;
  private static bool _musicOn = true;


  /// <summary>
  /// The setter reports the change to analytics before storing it, using PlayerPrefs.SetInt rather
  /// than the saving helper used elsewhere.
  /// </summary>
  public static bool soundOn {
    get { return _soundOn; }
    set {
      _soundOn = value;
      Analytics.instance.get.design.soundChanged(value);
      PlayerPrefs.SetInt(PROP_SOUND_ON, value ? 1 : 0);
    }
  }

  public static bool musicOn {
    get { return _musicOn; }
    set {
      _musicOn = value;
      Analytics.instance.get.design.musicChanged(value);
      PlayerPrefs.SetInt(PROP_MUSIC_ON, value ? 1 : 0);
    }
  }
  #endregion

  #region Shop stuff

  /// <summary>
  /// Every assignment, including the += and -= used in purchases and awards, writes through to
  /// PlayerPrefs and saves. The value is 0 until prepare() loads it.
  /// </summary>
  public static int totalCoins {
    get { return _totalCoins; }
    set {
      _totalCoins = value;
      PlayerPrefsExts.SetIntAndSave(PROP_COINS, value);
    }
  }

  #endregion

  public static bool playedLevel(GameMode gm) {
    return PlayerPrefs.GetInt(playedLevelPrefName(gm), 0) == 1;
  }

  public static void setPlayedLevel(GameMode gm) {
    PlayerPrefsExts.SetIntAndSave(playedLevelPrefName(gm), 1);
  }

  static string playedLevelPrefName(GameMode gm) {
    // Each level gets its own key, for example "LevelPlay1Registered2lvl7", while all endless runs
    // share one key.
    return Matching.Match.match<GameMode>(gm).returning<string>()
      .when(
        (LevelGameMode lgm) => $"LevelPlay1Registered{lgm.world}lvl{lgm.level}"
      ).when(
        (EndlessGameMode egm) => "LevelPlay1RegisteredEndless"
      ).get();
  }

  /// <summary>
  /// robotNr indexes activeBall, so it must be between 0 and 3. Both keys are saved, so
  /// currentRobot returns this robot afterwards.
  /// </summary>
  public static void setActiveBall(int robotNr, int skinNr) {
    activeRobot = robotNr;
    activeBall[activeRobot] = skinNr;
    PlayerPrefsExts.SetIntAndSave("activeBall" + robotNr, skinNr);
    PlayerPrefsExts.SetIntAndSave(PREF_ACTIVE_ROBOT, robotNr);
  }

  /// <summary>
  /// Reads PlayerPrefs on each access, unlike the activeRobot field, which is cached in prepare()
  /// and setActiveBall.
  /// </summary>
  public static int currentRobot { get { return PlayerPrefs.GetInt(PREF_ACTIVE_ROBOT, 1); } }

  public static int extraLivesForCurrentRobot { get { return Robots.extraLives(currentRobot); } }

  /// <summary>
  /// The count is kept across sessions, and the new total is returned, so the first death returns
  /// 1.
  /// </summary>
  public static int registerDeath() {
    var count = PlayerPrefs.GetInt("player_death_count", 0) + 1;
    PlayerPrefsExts.SetIntAndSave("player_death_count", count);
    return count;
  }

  //--------------------------------------------------------------------------------------------
  // A hack for Google Play achievements test.
  //--------------------------------------------------------------------------------------------
  public static bool checkIfSkinsUnlocked(int robot, int skinCount) {
    // Counts unlocked skins 1 to 9 for the robot and stops as soon as skinCount is reached. A
    // skinCount of 0 or less returns true on the first pass.
    var skins = 0;
    for (var skin = 1; skin <= 9; skin++) { // 9 skins in game
      if (!skinLocked(robot, skin)) { skins++; }
      if (skins >= skinCount) { return true; }
    }
    return false;
  }
}

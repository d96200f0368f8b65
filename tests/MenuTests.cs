/*
 * Drives the menus from a fresh install by clicking what OnGUI drew and pressing keys. It checks
 * screens, drawn items, PlayerPrefs-backed progress and analytics. restart() keeps PlayerPrefs, so
 * tests use it to check that coins, unlocked levels, sound settings and claimed free coins survive
 * a new launch. tap clicks, which already runs one frame, and then runs one more.
 */
using System.Linq;
using com.beltelor.GoogleAnalytics;
using Menu.Popups;
using Menu.Screens;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Harness;
using GpsClient = com.beltelor.u3d_gps_bridge.Client;

public class MenuTests {
  static void tap(string what) {
    click(what);
    frames();
  }

  /// <summary>
  /// 6.1 s covers the two splash screens of 3 s each.
  /// </summary>
  static void toTitle() {
    startMenu();
    wait(6.1f);
  }

  static void toWorlds() {
    toTitle();
    key(KeyCode.Space);
    wait(0.5f);
    tap("btn_singleplayer");
  }

  static void toLevels() {
    toWorlds();
    tap("world_0");
  }

  [Fact]
  public void startShowsSplashesThenTitleAndReportsFirstLaunchOnce() {
    fresh();
    GA.API.Design.events.Clear();
    Client.hits.Clear();
    startMenu();
    Assert.IsType<SplashScreen>(screen);
    Assert.True(drew("splashscreen_tlp"));
    wait(3);
    Assert.True(drew("splashscreen_melvifen"));
    Assert.False(drew("splashscreen_tlp"));
    wait(3);
    Assert.IsType<Initial>(screen);
    wait(0.5f);
    Assert.True(drew("Press any key\nto PLAY!"));
    restart();
    startMenu();
    // The second launch on the same prefs sends the non-unique event again. The unique event and
    // the first-time hit are sent only once.
    Assert.Equal(2, GA.API.Design.events.Count(e => (string)e[0] == "game:launched:non-unique"));
    Assert.Single(GA.API.Design.events, e => (string)e[0] == "game:launched:unique");
    Assert.Single(Client.hits, h => h.Length > 1 && (string)h[1] == "game-launched-first-time");
  }

  [Fact]
  public void titleSlidesOnAnyKeyAndBackAsksToQuit() {
    fresh();
    toTitle();
    var origin = Camera.main.transform.position;
    key(KeyCode.A);
    wait(0.5f);
    Assert.IsType<SelectPlayerMode>(screen);
    // Any key slides the camera more than 13 units to the left, and Escape puts it back exactly.
    Assert.True(Camera.main.transform.position.x < origin.x - 13);
    key(KeyCode.Escape);
    Assert.IsType<Initial>(screen);
    Assert.Equal(origin, Camera.main.transform.position);
    key(KeyCode.Escape);
    Assert.IsType<QuitConfirm>(screen);
    Assert.True(drew("Do you really want to quit?"));
    tap("btn_no");
    Assert.IsType<Initial>(screen);
    // No leaves the game running, while Yes requests quit.
    Assert.False(Engine.quitRequested);
    key(KeyCode.Escape);
    tap("btn_yes");
    Assert.True(Engine.quitRequested);
  }

  [Fact]
  public void singlePlayerAndMultiplayerReachWorldSelection() {
    fresh();
    toWorlds();
    Assert.IsType<WorldSelection>(screen);
    Assert.True(drew("Haste"));
    Assert.True(drew("0 / 45"));
    key(KeyCode.Escape);
    Assert.IsType<SelectPlayerMode>(screen);
    tap("btn_multiplayer");
    Assert.IsType<SelectPlayerNum>(screen);
    Assert.True(drew("btn_multiplayer_2p") && drew("btn_multiplayer_4p"));
    tap("btn_multiplayer_3p");
    Assert.IsType<WorldSelection>(screen);
    key(KeyCode.Escape);
    Assert.IsType<SelectPlayerNum>(screen);
    tap("btn_multiplayer_3p");
    // Builds a minimal Level1_1 with a World-tagged object and a floor, so three players reach
    // LevelStart with cameras 0 to 2.
    Engine.sceneBuilders["Level1_1"] = () => {
      var world = new GameObject("World") { tag = "World" };
      new GameObject("Floor").AddComponent<BoxCollider>().transform.parent = world.transform;
    };
    tap("world_0");
    tap("level01");
    frames(3);
    Assert.IsType<LevelStart>(screen);
    Assert.NotNull(GameObject.Find("Player Camera 2"));
    Assert.Null(GameObject.Find("Player Camera 3"));
  }

  [Fact]
  public void levelSelectionShowsStarsLocksAndOffersTheFirstLockedLevel() {
    fresh();
    // Level 1 has 2 stars and has been played, so level 2 is the first locked level and is offered
    // for coins. Level 3 stays disabled, and with 0 coins level 2 needs 25 more.
    PlayerPrefs.SetInt("stars_w0_lvl1", 2);
    GeneralInfo.setPlayedLevel(new Data.LevelGameMode(0, 1));
    toLevels();
    Assert.IsType<LevelSelection>(screen);
    Assert.True(drew("level01_open") && drew("complete_2"));
    Assert.True(drew("level02_disabled") && drew("complete_unlock"));
    Assert.True(drew("level03_disabled") && drew("complete_disabled"));
    Assert.False(drew("new"));
    tap("level03");
    Assert.IsType<LevelSelection>(screen);
    tap("level02");
    Assert.IsType<NotEnoughCoinsPopup>(screen);
    Assert.True(drew("You need 25 more coins to unlock this level."));
    tap("btn_yes");
    Assert.IsType<BuyCoins>(screen);
    key(KeyCode.Escape);
    Assert.IsType<LevelSelection>(screen);

    // With 30 coins the skip costs 25. No keeps all 30, and Yes opens level 2 and leaves 5; both
    // survive a restart.
    GeneralInfo.totalCoins = 30;
    tap("level02");
    Assert.IsType<SkipLevelConfirm>(screen);
    Assert.True(drew("spend 25 coins"));
    tap("btn_no");
    Assert.Equal(30, GeneralInfo.totalCoins);
    tap("level02");
    tap("btn_yes");
    Assert.IsType<LevelSelection>(screen);
    frames();
    Assert.True(drew("level02_closed") && drew("new"));
    Assert.Equal(5, GeneralInfo.totalCoins);

    restart();
    toLevels();
    Assert.True(drew("level02_closed") && drew("complete_2"));
    Assert.Equal(5, GeneralInfo.totalCoins);
  }

  [Fact]
  public void topMenuOpensClosesAndTogglesSoundAndMusic() {
    fresh();
    toWorlds();
    // The sound and music buttons show only while the top menu is open, and the coin counter is
    // hidden then. Muting reaches the camera's audio and persists.
    Assert.False(drew("btn_sound_on"));
    tap("btn_more");
    Assert.True(drew("btn_less") && drew("btn_sound_on") && drew("btn_music_on"));
    Assert.False(drew("coin1"));
    tap("btn_sound_on");
    tap("btn_music_on");
    Assert.True(drew("btn_sound_off") && drew("btn_music_off"));
    frames();
    Assert.True(Camera.main.audio.mute);
    tap("btn_less");
    frames();
    Assert.False(drew("btn_sound_off"));
    Assert.True(drew("coin1"));

    restart();
    toWorlds();
    tap("btn_more");
    Assert.True(drew("btn_sound_off") && drew("btn_music_off"));
  }

  [Fact]
  public void creditsOpenTheirLinks() {
    fresh();
    toWorlds();
    tap("btn_more");
    tap("btn_info");
    Assert.IsType<Credits>(screen);
    Assert.True(drew("credits"));
    // The first button drawn is skipped. The four after it are clicked just inside their
    // bottom-right corners and open the links in drawn order.
    var links = Engine.drawn.Where(d => d.kind == "Button").Skip(1).ToArray();
    Assert.Equal(4, links.Length);
    foreach (var link in links) {
      Engine.click(link.rect.xMax - 1, link.rect.yMax - 1);
      frames();
    }
    Assert.Equal(new[] { Data.Links.MELVIFEN, Data.Links.WEB, Data.Links.FACEBOOK, Data.Links.TWITTER }, Engine.openedUrls);
    tap("btn_back");
    Assert.IsType<WorldSelection>(screen);
  }

  [Fact]
  public void controlsScreenOpensAndGoesBack() {
    fresh();
    toWorlds();
    tap("btn_more");
    tap("btn_controls");
    Assert.IsType<ControlsScreen>(screen);
    Assert.True(drew("controls_pc") && drew("Controls"));
    key(KeyCode.Escape);
    Assert.IsType<WorldSelection>(screen);
  }

  [Fact]
  public void freeCoinsPayOncePerNetwork() {
    fresh();
    toWorlds();
    tap("btn_more");
    Assert.False(drew("btn_free"));
    // btn_free appears only on a handheld device. Each network pays 250 once and its button is
    // then hidden. After all three, the free button is gone, and it stays gone after a restart.
    Engine.deviceType = DeviceType.Handheld;
    frames();
    tap("btn_free");
    Assert.IsType<FreeCoinsPopup>(screen);
    tap("btn_free_zetium_twitter");
    Assert.Equal(250, GeneralInfo.totalCoins);
    Assert.False(drew("btn_free_zetium_twitter"));
    tap("btn_cancel");
    Assert.IsType<WorldSelection>(screen);
    tap("btn_free");
    Assert.False(drew("btn_free_zetium_twitter"));
    tap("btn_free_zetium_google");
    tap("btn_free_zetium_facebook");
    Assert.IsType<WorldSelection>(screen);
    Assert.Equal(750, GeneralInfo.totalCoins);
    Assert.Equal(new[] { Data.Links.TWITTER, Data.Links.GOOGLE_PLUS, Data.Links.FACEBOOK }, Engine.openedUrls);
    frames();
    Assert.False(drew("btn_free"));

    restart();
    toWorlds();
    Assert.True(drew("750"));
    Engine.deviceType = DeviceType.Handheld;
    tap("btn_more");
    Assert.False(drew("btn_free"));
  }

  [Fact]
  public void highscoresAndAchievementsWithoutTheService() {
    fresh();
    GpsClient.calls.Clear();
    toWorlds();
    tap("btn_more");
    tap("btn_highscores");
    // Without the highscores service, an Ok popup explains this. Achievements go through the GPS
    // client's showAchievements call.
    Assert.IsType<Ok>(screen);
    Assert.True(drew("Highscores are not supported on your device."));
    tap("btn_ok");
    Assert.IsType<WorldSelection>(screen);
    tap("btn_achievements");
    Assert.IsType<WorldSelection>(screen);
    Assert.Contains("showAchievements", GpsClient.calls);
  }

  [Fact]
  public void orbotsButtonTurnsTheCameraToTheShopAndBack() {
    fresh();
    toWorlds();
    var camera = Camera.main.transform;
    // The camera is first turned to 10,330,0, so the move to the shop has to bring its angles near
    // zero.
    camera.eulerAngles = new Vector3(10, 330, 0);
    tap("btn_orbots");
    Assert.IsType<TransitionToOrbots>(screen);
    wait(0.5f);
    Assert.IsType<OrbotSkins>(screen);
    Assert.True(camera.eulerAngles.magnitude < 0.2f);
    Assert.NotNull(GameObject.Find("robot_no1(Clone)"));
    tap("btn_back");
    Assert.IsType<TransitionFromOrbots>(screen);
    Assert.Null(GameObject.Find("bSpinner(Clone)"));
    wait(0.5f);
    Assert.IsType<WorldSelection>(screen);
  }

  [Fact]
  public void openingALevelLoadsItsSceneByName() {
    fresh();
    toLevels();
    tap("level01");
    // No scene builder is registered for Level1_1, so loading fails, an error is logged and the
    // screen stays on RegularLoading.
    Assert.IsType<RegularLoading>(screen);
    wait(1);
    Assert.IsType<RegularLoading>(screen);
    Assert.True(drew("loading_screen"));
    Assert.Contains(Engine.log, l => l.StartsWith("Error: Level 'Level1_1' (-1) couldn't be loaded"));
    Assert.Contains(Engine.log, l => l.Contains("Cannot find world by tag World"));
  }
}

/*
 * Drives the menu as a player would, through Harness key presses, clicks on drawn elements and
 * timed waits, and identifies the current screen by its type name. toWorlds walks from startup to
 * world selection. The tests then cover locked and unlocked worlds, a paid and an unpaid coin
 * purchase, gamestick option pages, and a tutorial that pauses a running level.
 * Engine.sceneBuilders lets a test supply the level scene that a menu choice loads.
 */
using System.Linq;
using Menu.Screens;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using GAEvents = GA.API.Design;
using GAClient = com.beltelor.GoogleAnalytics.Client;

public class ScreenTests {
  static string screen => Harness.screen.GetType().Name;

  /// <summary>
  /// Waits 8 s for the start sequence, presses Space and opens single player, leaving the world
  /// selection screen shown.
  /// </summary>
  static void toWorlds() {
    Harness.fresh();
    Harness.startMenu();
    Harness.wait(8);
    Harness.key(KeyCode.Space);
    Harness.wait(1);
    Harness.click("btn_singleplayer");
    Harness.frames();
  }

  [Fact]
  public void unlockedWorldOpensItsLevelsAndLockedDoesNot() {
    toWorlds();
    Assert.Equal("WorldSelection", screen);
    // On a new profile, world 0 shows its name and a star tally of "0 / 45".
    Assert.True(Harness.drew(GeneralInfo.getWorldName(0)) && Harness.drew("0 / 45"));
    // Three steps right reach world index 3, which is locked and shows a hint naming the stars
    // needed in world 0. Pressing Space or clicking its image stays on world selection.
    for (var i = 0; i < 3; i++) Harness.key(KeyCode.RightArrow);
    Harness.frames();
    Assert.True(Harness.drew("locked"));
    Assert.True(Harness.drew("Get stars in 10 levels\nof " + GeneralInfo.getWorldName(0) + " to unlock"));
    Harness.key(KeyCode.Space);
    Harness.frames();
    Harness.click("Textures/UI/world_3");
    Assert.Equal("WorldSelection", screen);
    for (var i = 0; i < 3; i++) Harness.key(KeyCode.RightArrow);
    Harness.frames();
    // Three more steps show a message spanning world names 1 to 5, the next shows world_6, and
    // four left clicks come back to world_2, which is unlocked.
    Assert.True(Harness.drew("from " + GeneralInfo.getWorldName(1) + " to " + GeneralInfo.getWorldName(5)));
    Harness.key(KeyCode.RightArrow);
    Harness.frames();
    Assert.True(Harness.drew("world_6"));
    for (var i = 0; i < 4; i++) Harness.click("arrow_left");
    Harness.frames();
    Assert.True(Harness.drew("world_2") && !Harness.drew("locked"));
    Harness.key(KeyCode.Space);
    Harness.frames();
    Assert.Equal("LevelSelection", screen);
    Assert.True(Harness.drew(GeneralInfo.getWorldName(2)));
    // Escape from the level list returns to world selection, and clicking the world image opens
    // its levels directly.
    Harness.key(KeyCode.Escape);
    Harness.frames();
    Assert.Equal("WorldSelection", screen);
    Harness.click("world_2");
    Assert.Equal("LevelSelection", screen);
  }

  [Fact]
  public void paidCoinPackAddsCoinsAndUnpaidDoesNot() {
    toWorlds();
    GAEvents.events.Clear();
    GAClient.hits.Clear();
    // The analytics lists are cleared first so only purchase events are matched.
    Harness.click("coin1");
    Harness.frames();
    Assert.Equal("BuyCoins", screen);
    var pack = global::Store.Data.COINS[1];
    Assert.True(Harness.drew(pack.value + "\n$2.99"));
    // testPurchasesPaid is reset in finally so a failing click cannot leave later purchases paid.
    try {
      IAP.testPurchasesPaid = true;
      Harness.click("coins_pack_2");
    } finally { IAP.testPurchasesPaid = false; }
    Harness.frames();
    // The pack value is added to the total and written to PlayerPrefs, so with 0 starting coins
    // both equal the value.
    Assert.Equal(pack.value, GeneralInfo.totalCoins);
    Assert.Equal(pack.value, PlayerPrefs.GetInt("totalCoins"));
    Assert.True(Harness.drew("you have bought " + pack.value + " coins"));
    // A success sends a design event with the value as a float, plus an item hit with id, cost,
    // value and currency USD.
    Assert.Equal(new object[] { "buy:coins:success", (float) pack.value, null }, GAEvents.events.Single(e => (string) e[0] == "buy:coins:success"));
    Assert.Equal(new object[] { "item", pack.id, "coins", pack.cost, pack.value, "USD" }, GAClient.hits.Single(h => (string) h[0] == "item"));
    Harness.key(KeyCode.Space);
    Harness.frames();
    Assert.Equal("WorldSelection", screen);

    Harness.click("coin1");
    Harness.frames();
    GAEvents.events.Clear();
    GAClient.hits.Clear();
    // The unpaid pack 1, Store.Data.COINS[0], leaves the coins unchanged, shows a failure message
    // and logs only a failure event with its value. Dismissing the message returns to BuyCoins.
    Harness.click("coins_pack_1");
    Harness.frames();
    Assert.Equal(pack.value, GeneralInfo.totalCoins);
    Assert.True(Harness.drew("The purchase was not completed."));
    Assert.Contains(GAEvents.events, e => (string) e[0] == "buy:coins:failure" && (float) e[1] == global::Store.Data.COINS[0].value);
    Assert.DoesNotContain(GAEvents.events, e => (string) e[0] == "buy:coins:success");
    Assert.DoesNotContain(GAClient.hits, h => (string) h[0] == "item");
    Harness.key(KeyCode.Space);
    Harness.frames();
    Assert.Equal("BuyCoins", screen);
    Harness.click("btn_back");
    Harness.frames();
    Assert.Equal("WorldSelection", screen);
  }

  [Fact]
  public void gamestickConfigurationPagesAndTogglesMusicOnPageOne() {
    toWorlds();
    var menu = Menu.MenuBehaviour.menu;
    menu.screen = new GamestickConfiguration(menu.screen);
    Harness.frames();
    // The music button starts on a page to the right of the visible screen, with its x at least
    // one screen width.
    var music = Harness.find("btn_gs_music_on").rect;
    Assert.True(music.x >= Screen.width);
    // One Right arrow slides the pages one screen width left within 0.5 s.
    Harness.key(KeyCode.RightArrow);
    Harness.wait(0.5f);
    Assert.Equal(music.x - Screen.width, Harness.find("btn_gs_music_on").rect.x, 2);
    // Turning music off saves 0 under "musicOn", mutes the main camera's audio and swaps the
    // button to its off image.
    Harness.click("btn_gs_music_on");
    Harness.frames();
    Assert.False(GeneralInfo.musicOn);
    Assert.Equal(0, PlayerPrefs.GetInt("musicOn"));
    Assert.True(Camera.main.GetComponent<AudioSource>().mute);
    Assert.True(Harness.drew("btn_gs_music_off"));
    // After two more presses the button sits two widths left of its start, only one more than
    // before.
    Harness.key(KeyCode.RightArrow);
    Harness.key(KeyCode.RightArrow);
    Harness.wait(0.5f);
    Assert.Equal(music.x - 2 * Screen.width, Harness.find("btn_gs_music_off").rect.x, 2);
    Harness.key(KeyCode.Escape);
    Harness.frames();
    Assert.Equal("WorldSelection", screen);
  }

  [Fact]
  public void tutorialPausesAndResumesTheRun() {
    toWorlds();
    // The scene has a floor 200 units long and a trigger for tutorial 2, so the ball can roll
    // during the test.
    Engine.sceneBuilders["Level1_1"] = () => {
      var world = new GameObject("World") { tag = "World" };
      var floor = new GameObject("Floor");
      floor.transform.parent = world.transform;
      floor.AddComponent<BoxCollider>().size = new Vector3(10, 1, 200);
      floor.transform.localPosition = new Vector3(0, -1, 90);
      var tutorial = new GameObject("Tutorial");
      tutorial.transform.parent = world.transform;
      tutorial.AddComponent<BoxCollider>().isTrigger = true;
      tutorial.AddComponent<ShowTutorialOnCollide>().tutorNumber = 2;
    };
    Harness.click("world_0");
    Harness.wait(1);
    Harness.click("level01");
    Harness.wait(1);
    Harness.key(KeyCode.Space);
    Harness.wait(1);
    Assert.Equal("LevelRun", screen);
    var run = Harness.screen;
    var ball = GameObject.FindGameObjectWithTag("veik");
    // Objects of the loaded level carry a " | player 0" suffix, so the trigger is found by that
    // name.
    var trigger = GameObject.Find("Tutorial | player 0");
    trigger.SendMessage("OnTriggerEnter", ball.collider);
    Harness.frames();
    Assert.Equal("Tutorial", screen);
    Assert.True(Harness.drew("tutorial_2"));
    // Showing tutorial 2 marks it passed at once.
    Assert.True(GeneralInfo.tutIsPassed(2));
    var time = Utils.LevelState.levelTime;
    var z = ball.transform.position.z;
    Harness.wait(1);
    // While the tutorial shows, timeScale is 0, so neither the level time nor the ball's z moves.
    Assert.Equal(0, Time.timeScale);
    Assert.Equal(time, Utils.LevelState.levelTime);
    Assert.Equal(z, ball.transform.position.z);
    // Return resumes the same LevelRun instance at normal time, and the used trigger is destroyed.
    Harness.key(KeyCode.Return);
    Harness.wait(1);
    Assert.Same(run, Harness.screen);
    Assert.Equal(1, Time.timeScale);
    Assert.True(Utils.LevelState.levelTime > time);
    Assert.True(ball.transform.position.z > z);
    Assert.False(trigger);
    // A second trigger for a tutorial already passed neither shows it nor destroys itself.
    var again = new GameObject("again").AddComponent<ShowTutorialOnCollide>();
    again.tutorNumber = 2;
    again.SendMessage("OnTriggerEnter", ball.collider);
    Harness.frames();
    Assert.Same(run, Harness.screen);
    Assert.True(again);
  }
}

/*
 * Plays levels through the menu from a fresh install. scenes() registers builders for world 0
 * levels 1 and 2 that record each load in loaded. toLevels and start drive the menu to
 * LevelSelection or to a running level, and tests reach end triggers by sending OnTriggerEnter
 * directly. The tests cover winning and its rewards, falling to death and retrying, pausing and
 * restarting, and two players' separate worlds, cameras and ghosts.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using com.beltelor.GoogleAnalytics;
using Data;
using Menu.Screens;
using Orbot;
using UnityEngine;
using UnityEngine.StandIn;
using Utils;
using Xunit;

public class LevelTests {
  static readonly List<string> loaded = new List<string>();
  static string screen => Harness.screen.GetType().Name;
  static LevelRun run => (LevelRun)Harness.screen;

  /// <summary>
  /// Writes a private instance field found on the object's runtime type; it is used to wire up
  /// Checkpoint's fields.
  /// </summary>
  static void set(object target, string field, object value) =>
    target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

  static GameObject child(GameObject parent, string name, float z) {
    var go = new GameObject(name);
    go.transform.parent = parent.transform;
    go.transform.localPosition = new Vector3(0, 0, z);
    return go;
  }

  // Each level scene: a World-tagged object with a floor, a checkpoint and the end trigger.
  static void scenes() {
    // loaded is cleared so each test counts only its own loads. The floor box is 200 long and
    // centred at z 90, so it spans z -10 to 190, under both the checkpoint at z 5 and the end
    // trigger at z 150.
    loaded.Clear();
    foreach (var level in new[] { 1, 2 }) {
      var name = LevelState.getSceneName(0, level);
      Engine.sceneBuilders[name] = () => {
        loaded.Add(name);
        var world = new GameObject("World") { tag = "World" };
        child(world, "Floor", 90).AddComponent<BoxCollider>().size = new Vector3(10, 1, 200);
        child(world, "End", 150).AddComponent<BoxCollider>().isTrigger = true;
        world.transform.Find("End").gameObject.AddComponent<EndColider>();
        var checkpoint = child(world, "Checkpoint", 5);
        // The checkpoint stays inactive while its private fields are filled. Unity delays Awake on
        // inactive objects, so its component starts with particles and cube already set.
        checkpoint.SetActive(false);
        checkpoint.AddComponent<BoxCollider>().isTrigger = true;
        var c = checkpoint.AddComponent<Checkpoint>();
        var particles = child(checkpoint, "Particles", 0).AddComponent<ParticleSystem>();
        set(c, "particles", particles);
        set(c, "passParticles", particles);
        set(c, "cube", child(checkpoint, "Cube", 0));
        checkpoint.SetActive(true);
      };
    }
  }

  /// <summary>
  /// Waits 8 s past the splashes and presses Space. It then picks single or multiplayer and the
  /// player count, and finally world 0.
  /// </summary>
  static void toLevels(int players = 1) {
    Harness.fresh();
    scenes();
    Harness.startMenu();
    Harness.wait(8);
    Harness.key(KeyCode.Space); Harness.wait(2);
    Harness.click(players == 1 ? "btn_singleplayer" : "btn_multiplayer"); Harness.wait(1);
    if (players > 1) { Harness.click("btn_multiplayer_" + players + "p"); Harness.wait(1); }
    Harness.click("world_0"); Harness.wait(1);
    Assert.Equal("LevelSelection", screen);
  }

  static void start(int players = 1) {
    toLevels(players);
    Harness.click("level01"); Harness.wait(1);
    Harness.key(KeyCode.Space); Harness.wait(0.2f);
    Assert.Equal("LevelRun", screen);
  }

  // The floor's part: the ball keeps its height.
  static void hold(InGameHandling ball) => ball.rigidbody.constraints = RigidbodyConstraints.FreezePositionY;

  /// <summary>
  /// Fires OnTriggerEnter on the first T in the ball's world, using the ball's own collider unless
  /// another is given.
  /// </summary>
  static void reach<T>(InGameHandling ball, Collider by = null) where T : Component =>
    ball.world.GetComponentInChildren<T>().gameObject.SendMessage("OnTriggerEnter", by ?? ball.collider);

  [Fact]
  public void levelIsLoadedPlayedAndWonThenNextLoadsLevelTwo() {
    toLevels();
    // This selection shows up later as the robot's material, robotNr1SciFi5.
    GeneralInfo.setActiveBall(1, 5);
    Harness.click("level01"); Harness.wait(1);
    Assert.Equal("LevelStart", screen);
    Assert.True(Harness.drew("Level 1") && Harness.drew("Press any key to roll!"));
    Assert.Equal("World | player 0", GameObject.FindGameObjectWithTag("World").name);
    Assert.NotNull(GameObject.Find("Player Camera 0"));
    var player = GameObject.FindGameObjectWithTag("veik");
    Assert.Equal("Player 0", player.name);
    Assert.Equal(Vector3.zero, player.transform.position);

    Harness.key(KeyCode.Space); Harness.wait(0.5f);
    Assert.Equal("LevelRun", screen);
    var ball = run.orbots[0];
    Assert.Same(player, ball.gameObject);
    hold(ball);
    Assert.True(ball.transform.position.z > 1);
    Assert.InRange(LevelState.levelTime, 0.3f, 0.5f);

    // A collider other than the ball's does not win the level.
    reach<EndColider>(ball, new GameObject("other").AddComponent<SphereCollider>());
    Assert.Equal(InGameHandling.State.Playing, ball.state);
    reach<EndColider>(ball);
    Assert.Equal(InGameHandling.State.Won, ball.state);
    Harness.wait(1.5f);
    Assert.Equal("LevelWon", screen);
    var robot = GameObject.Find("robot_no1(Clone)").GetComponent<robotRenderer>().rendererGameObject;
    Assert.Equal("BallMats/robotNr1SciFi5", robot.renderer.sharedMaterial.name);
    // A first win gives 3 stars and 300 coins, unlocks level 2 and submits the score.
    Assert.Equal(3, GeneralInfo.getStars(0, 1));
    Assert.Equal(300, GeneralInfo.totalCoins);
    Assert.True(GeneralInfo.getUnlocked(0, 2));
    Assert.Contains(Engine.log, l => l.Contains("submit score " + LevelState.points));
    Harness.wait(4);
    Assert.Equal(3, Object.FindObjectsOfType(typeof(Appear)).Length);

    // Replaying with R and winning again leaves coins at 300, so the repeat pays nothing.
    Harness.key(KeyCode.R); Harness.wait(0.5f);
    Assert.Equal("LevelRun", screen);
    hold(run.orbots[0]);
    reach<EndColider>(run.orbots[0]);
    Harness.wait(1.5f);
    Assert.Equal("LevelWon", screen);
    Assert.Equal(300, GeneralInfo.totalCoins);

    Harness.click("btn_next"); Harness.wait(0.5f);
    Assert.Equal("LevelRun", screen);
    // Level1_1 is loaded for the first play and again for R, then Level1_2.
    Assert.Equal(new[] { "Level1_1", "Level1_1", "Level1_2" }, loaded);
  }

  [Fact]
  public void fallWithoutCheckpointDiesOnTheHundredthDeathLosesAndRetryLoadsTheSameLevel() {
    start();
    // A death count of 99 makes this death the hundredth, which sets the count to 100 and unlocks
    // Die100Times.
    PlayerPrefs.SetInt("player_death_count", 99);
    GA.API.Design.events.Clear();
    Client.hits.Clear();
    var ball = run.orbots[0];
    // Without hold, the ball drops below worldBottom within 1.2 s but stays Playing with fell set.
    // Died follows within another second.
    Harness.wait(1.2f);
    Assert.True(ball.transform.position.y < run.worldBottom);
    Assert.Equal(InGameHandling.State.Playing, ball.state);
    Assert.True(ball.fell);
    Harness.wait(1);
    Assert.Equal(InGameHandling.State.Died, ball.state);
    Assert.False(ball.collider.enabled);
    Assert.Equal(100, PlayerPrefs.GetInt("player_death_count"));
    Assert.Contains(Engine.log, l => l.Contains("Achievement achieved: " + Achievement.Die100Times));
    Assert.Contains(GA.API.Design.events, e => (string)e[0] == "level:died:w0-l1:Touch:fell:score");
    Assert.Contains(Client.hits, h => h.Length > 6 && (string)h[0] == "event" && (string)h[2] == "died" && (string)h[3] == "w0-l1"
      && ((IDictionary<IDimension, string>)h[6]).Values.Contains("fell"));
    // The level clock stops at death.
    var time = LevelState.levelTime;
    Harness.wait(3);
    Assert.Equal(time, LevelState.levelTime);
    Assert.Equal("LevelLost", screen);
    Assert.False(ball.gameObject.activeSelf);
    Assert.True(Harness.drew("Level failed"));
    Assert.Equal(7, GameObject.Find("EndEffect(Clone)").GetComponentsInChildren<Rigidbody>().Length);
    Assert.Equal(0, GeneralInfo.getStars(0, 1));

    // Retry loads the same scene again and leaves exactly one player object.
    Harness.click("btn_retry_bottom"); Harness.wait(0.5f);
    Assert.Equal("LevelRun", screen);
    Assert.Equal(new[] { "Level1_1", "Level1_1" }, loaded);
    Assert.Single(GameObject.FindGameObjectsWithTag("veik"));
  }

  [Fact]
  public void pauseStopsTimeResumeRestartsItRetryAndMenuLeave() {
    start();
    var first = run;
    hold(first.orbots[0]);
    Harness.wait(0.3f);
    // Pause sets timeScale to 0, so neither the level clock nor the ball moves for a second.
    Harness.key(KeyCode.P);
    Assert.Equal("LevelPaused", screen);
    Assert.True(Harness.drew("GAME PAUSED"));
    Assert.Equal(0, Time.timeScale);
    var time = LevelState.levelTime;
    var z = first.orbots[0].transform.position.z;
    Harness.wait(1);
    Assert.Equal(time, LevelState.levelTime);
    Assert.Equal(z, first.orbots[0].transform.position.z);

    // Resuming returns to the same LevelRun at full time scale.
    Harness.key(KeyCode.P); Harness.wait(0.3f);
    Assert.Same(first, Harness.screen);
    Assert.Equal(1, Time.timeScale);
    Assert.True(LevelState.levelTime > time && first.orbots[0].transform.position.z > z);

    // R makes a new LevelRun with a reset clock and loads the scene again.
    Harness.key(KeyCode.R); Harness.wait(0.3f);
    Assert.Equal("LevelRun", screen);
    Assert.NotSame(first, Harness.screen);
    Assert.True(LevelState.levelTime < time);
    Assert.Equal(new[] { "Level1_1", "Level1_1" }, loaded);

    // Choosing Menu from the pause screen restores timeScale and removes every player and world.
    Harness.key(KeyCode.P);
    Harness.click("btn_menu"); Harness.wait(1);
    Assert.Equal("LevelSelection", screen);
    Assert.Equal(1, Time.timeScale);
    Assert.Empty(GameObject.FindGameObjectsWithTag("veik"));
    Assert.Empty(GameObject.FindGameObjectsWithTag("World"));
  }

  [Fact]
  public void twoPlayersEachGetAWorldCameraAndLayerAndSeeTheOthersGhost() {
    start(2);
    Harness.wait(0.3f);
    var orbots = run.orbots;
    Assert.Equal(2, orbots.Length);
    for (var p = 0; p < 2; p++) {
      var other = orbots[1 - p];
      Assert.Equal("World | player " + p, run.worlds[p].name);
      Assert.Equal(orbots[p].playerLayer, run.worlds[p].layer);
      Assert.Equal("Player Camera " + p, orbots[p].camera.name);
      Assert.Equal(1 << orbots[p].playerLayer, orbots[p].camera.cullingMask);
      var ghost = GameObject.Find("Ghost of p" + other.playerIndex + " for p" + p);
      Assert.Equal(orbots[p].playerLayer, ghost.layer);
      Assert.Equal(other._ballMeta.actualBall.transform.position, ghost.transform.position);
    }
    Assert.NotSame(run.worlds[0], run.worlds[1]);
    Assert.NotEqual(orbots[0].playerLayer, orbots[1].playerLayer);
    Assert.NotEqual(orbots[0].camera.rect, orbots[1].camera.rect);
  }
}

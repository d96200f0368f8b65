/*
 * These tests start a real level through the menu, keep the ball on a box floor by switching off
 * gravity, and then advance simulated time with Harness waits and Engine key holds. They check
 * that the ball rolls, steers and crashes, and how deaths are counted. They also check that a
 * checkpoint brings the ball, the camera and a snapshot of the world back after a fall that costs
 * a life.
 */
using System.Linq;
using System.Reflection;
using Menu;
using Menu.Screens;
using Orbot;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;
using static Harness;

public class BallTests {
  // Level 1 of world 0 started as LevelTester does, on a floor the test holds the ball on (no physics engine).
  static InGameHandling roll(int lives) {
    startMenu();
    var world = new GameObject("World") { tag = "World" };
    var floor = new GameObject("Floor");
    floor.transform.parent = world.transform;
    floor.AddComponent<BoxCollider>().size = new Vector3(10, 1, 500);
    MenuBehaviour.initializeMenuHack(0, 1, 1, lives);
    key(KeyCode.Space);
    wait(0.2f);
    var orbot = Assert.IsType<LevelRun>(screen).orbots[0];
    // Gravity is off and vertical speed is cleared so the ball stays at floor height, keeping only
    // its forward speed.
    orbot.rigidbody.useGravity = false;
    orbot.rigidbody.velocity = new Vector3(0, 0, orbot.rigidbody.velocity.z);
    return orbot;
  }

  /// <summary>
  /// Holds the key down through the Engine for the given simulated seconds, then releases it.
  /// </summary>
  static void hold(KeyCode key, float seconds) {
    Engine.holdKey(key, true);
    wait(seconds);
    Engine.holdKey(key, false);
  }

  [Fact]
  public void ballRollsAndSteers() {
    fresh();
    var orbot = roll(0);
    wait(1.5f);
    var p = orbot.transform.position;
    // After 1.5 s the ball has moved past z 5 and is still going faster than 5 forward, and the
    // level clock has counted the time.
    Assert.True(p.z > 5 && orbot.rigidbody.velocity.z > 5);
    Assert.True(Utils.LevelState.levelTime > 1.5f);

    hold(KeyCode.RightArrow, 0.5f);
    Assert.True(orbot.transform.position.x > p.x + 0.2f);
    Assert.True(orbot.transform.position.z > p.z + 2);
    // A steers the other way from RightArrow; after 1.5 s of it the sideways speed is below -1.
    hold(KeyCode.A, 1.5f);
    Assert.True(orbot.rigidbody.velocity.x < -1);
  }

  [Fact]
  public void ballThatStopsCrashes() {
    fresh();
    var orbot = roll(0);
    wait(1.5f);
    // Cutting forward speed to 1 counts as stopping, so within two frames the ball is Died and
    // halted, the crash sound is spawned, a death is counted and an analytics event is logged.
    orbot.rigidbody.velocity = new Vector3(0, 0, 1);
    frames(2);
    Assert.Equal(InGameHandling.State.Died, orbot.state);
    Assert.Equal(Vector3.zero, orbot.rigidbody.velocity);
    Assert.NotNull(GameObject.Find("CrashSound(Clone)"));
    Assert.Equal(1, PlayerPrefs.GetInt("player_death_count"));
    Assert.Contains(GA.API.Design.events, e => (string)e[0] == "level:died:w0-l1:Touch:crashed:score");
  }

  [Fact]
  public void checkpointRestoresBallAndWorldAfterAFallForALife() {
    fresh();
    var orbot = roll(1);
    var run = (LevelRun)screen;
    // The checkpoint stays inactive while reflection fills its private particle and cube fields,
    // so they are set before SetActive(true) wakes it.
    var checkpoint = new GameObject("Checkpoint");
    checkpoint.SetActive(false);
    checkpoint.transform.parent = run.worlds[0].transform;
    checkpoint.AddComponent<BoxCollider>().isTrigger = true;
    var cp = checkpoint.AddComponent<Checkpoint>();
    foreach (var (field, value) in new (string, object)[] {
      ("particles", checkpoint.AddComponent<ParticleSystem>()), ("passParticles", checkpoint.AddComponent<ParticleSystem>()),
      ("cube", new GameObject("Cube")) })
      typeof(Checkpoint).GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(cp, value);
    checkpoint.SetActive(true);
    wait(1);
    // No "x1" is drawn before the checkpoint is passed.
    Assert.False(drew("x1"));

    hold(KeyCode.D, 0.3f);
    // The trigger is sent as a message rather than by physics, and the ball's position, velocity
    // and camera right after it are kept as the point a restore should return to.
    checkpoint.SendMessage("OnTriggerEnter", orbot.collider);
    var at = orbot.transform.position;
    var velocity = orbot.rigidbody.velocity;
    var camera = orbot.camera.transform.position;
    frames(3);
    Assert.True(drew("x1"));
    var oldWorld = run.worlds[0];

    // Steering left with gravity back on makes the ball leave the 10-wide floor and fall.
    hold(KeyCode.A, 0.5f);
    orbot.rigidbody.useGravity = true;
    wait(2.2f);
    // The fall uses up the one extra life instead of counting a death; the old world is destroyed
    // and the ball is hidden until the restore.
    Assert.Equal(0, run.gameMode.extraLifes);
    Assert.True(oldWorld == null);
    Assert.False(orbot.gameObject.activeSelf);
    Assert.Equal(0, PlayerPrefs.GetInt("player_death_count"));

    while (!orbot.gameObject.activeSelf) frames();
    // Once reactivated, the ball is back within 0.5 of the checkpoint position, with nearly the
    // same velocity and camera, in a world rebuilt from a snapshot that still holds the
    // checkpoint.
    Assert.Equal(InGameHandling.State.Playing, orbot.state);
    Assert.False(orbot.fell);
    Assert.True((orbot.transform.position - at).magnitude < 0.5f);
    Assert.True((orbot.rigidbody.velocity - velocity).magnitude < 1f);
    Assert.True((orbot.camera.transform.position - camera).magnitude < 1f);
    Assert.StartsWith("World | player 0 [snapshot", run.worlds[0].name);
    Assert.True(run.worlds[0].activeSelf);
    Assert.NotNull(run.worlds[0].GetComponentInChildren<Checkpoint>());
    Assert.IsType<LevelRun>(screen);
    Assert.False(drew("x0"));
    wait(0.5f);
    Assert.True(orbot.rigidbody.velocity.z > velocity.z - 1);

    // Adding a Tracker is expected to log this exception text, which the test reads from
    // Engine.log.
    new GameObject("Tracker").AddComponent<com.beltelor.tracker.Tracker>();
    Assert.Contains("Exception: Exception: Tracker is broken right now! Fix it to support multiplayer!", Engine.log);
  }
}

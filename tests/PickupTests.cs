/*
 * Exercises pickup and trigger components by sending "OnTriggerEnter" or "OnTriggerExit" straight
 * to them with SendMessage, so no physics contact is needed, then moves the Harness clock on with
 * frames or wait and checks the resulting state. Every test starts from Harness.fresh(). The
 * helpers build a tagged ball, a coin, a bare trigger object, or a running level whose first orbot
 * is the real player. The components tell the player apart by tag: the default "veik" ball is the
 * player, and an "enemy" ball is the negative case that must be ignored.
 */
using System.Linq;
using UnityEngine;
using Utils;
using Xunit;

public class PickupTests {
  /// <summary>
  /// Gravity is off so the ball stays where it is put between frames, and the tag defaults to the
  /// player tag.
  /// </summary>
  static Collider ball(string tag = "veik") {
    var b = new GameObject("ball") { tag = tag };
    b.AddComponent<Rigidbody>().useGravity = false;
    return b.AddComponent<SphereCollider>();
  }

  /// <summary>
  /// The 0.5 s clip length is what the sound-on case waits out before the coin is gone, and the
  /// child "glow" renderer lets the test check that child renderers are stripped too.
  /// </summary>
  static BlackCoin coin(GameObject drop) {
    var c = new GameObject("coin");
    c.AddComponent<MeshRenderer>();
    c.AddComponent<SphereCollider>();
    c.AddComponent<AudioSource>().clip = new AudioClip { length = 0.5f };
    new GameObject("glow").AddComponent<MeshRenderer>().transform.parent = c.transform;
    c.transform.position = new Vector3(0, 0, 10);
    var bc = c.AddComponent<BlackCoin>();
    bc.objToDrop = drop;
    return bc;
  }

  [Fact]
  public void blackCoinCountsAKeyDropsItsObjectAndDisappears() {
    Harness.fresh();
    new GameObject("cam") { tag = "MainCamera" }.AddComponent<Camera>();
    var drop = new GameObject("drop");
    drop.AddComponent<Rigidbody>().useGravity = false;
    var veik = ball();
    veik.rigidbody.velocity = new Vector3(0, 0, 14);
    var keys = LevelState.keysCollected;

    GeneralInfo.soundOn = false;
    var quiet = coin(drop);
    // The enemy-tagged ball is the negative case, so the key count must stay the same.
    quiet.SendMessage("OnTriggerEnter", ball("enemy"));
    Assert.Equal(keys, LevelState.keysCollected);
    quiet.SendMessage("OnTriggerEnter", veik);
    Assert.Equal(keys + 1, LevelState.keysCollected);
    // Single also proves that exactly one clone of the drop object was made.
    var dropped = Object.FindObjectsOfType<Rigidbody>().Single(r => r.name == "drop(Clone)");
    Assert.Equal(new Vector3(0, 0, 12), dropped.transform.position);
    Assert.Equal(0.04f, dropped.velocity.y, 4);
    // With sound off no clip plays, and the coin is destroyed outright on the next frame.
    Assert.False(quiet.audio.isPlaying);
    Harness.frames();
    Assert.True(quiet == null);

    // With sound on, the coin outlives the pickup. Its renderers and colliders, the child glow
    // included, are removed so it can no longer be seen or hit, and it is only destroyed once the
    // 0.5 s clip has run.
    GeneralInfo.soundOn = true;
    var loud = coin(drop);
    loud.SendMessage("OnTriggerEnter", veik);
    Harness.frames();
    Assert.Equal(keys + 2, LevelState.keysCollected);
    Assert.True(loud != null && loud.audio.isPlaying);
    Assert.Empty(loud.GetComponentsInChildren<Renderer>());
    Assert.Empty(loud.GetComponentsInChildren<Collider>());
    Harness.wait(0.5f);
    Assert.True(loud == null);
  }

  [Fact]
  public void magnetPulseAndHittableReactToTheirTags() {
    Harness.fresh();
    var veik = ball();
    // DragCoins sits under the ball that hits the magnet. After the pickup its powerLeft is near
    // 10, lower by at most one frame's worth.
    var drag = trigger<DragCoins>();
    drag.transform.parent = veik.transform;
    var magnet = trigger<Magnet>();
    magnet.SendMessage("OnTriggerEnter", veik);
    Harness.frames();
    Assert.True(magnet == null);
    Assert.InRange(drag.powerLeft, 9.9f, 10);

    var pulsed = new GameObject("pulsed");
    var pulse = trigger<PulseUp>();
    pulse.objToPulse = pulsed;
    // Before any contact the pulse target stays at scale 0.01, even with time passing.
    Harness.wait(0.5f);
    Assert.Equal(0.01f, pulsed.transform.localScale.x);
    pulse.SendMessage("OnTriggerEnter", veik);
    // 0.36 s after contact the scale overshoots to about 1.5, and one second later it eases down
    // to about 1.15.
    Harness.wait(0.36f);
    Assert.InRange(pulsed.transform.localScale.x, 1.45f, 1.6f);
    Harness.wait(1);
    Assert.InRange(pulsed.transform.localScale.x, 1.12f, 1.2f);

    var ps = new GameObject("ps");
    var hit = trigger<hittable>();
    hit.transform.position = new Vector3(1, 2, 3);
    hit.ps = ps;
    // A "veik" contact leaves both objects alive. Only an "enemy" destroys both the hittable and
    // the enemy, and spawns a clone of ps at the hittable's position.
    hit.SendMessage("OnTriggerEnter", veik);
    Harness.frames();
    Assert.True(hit != null && veik != null);
    var enemy = ball("enemy");
    hit.SendMessage("OnTriggerEnter", enemy);
    Harness.frames();
    Assert.True(hit == null && enemy == null);
    var effect = GameObject.Find("ps(Clone)").transform;
    Assert.Equal(new Vector3(1, 2, 3), effect.position);
    // The spawned effect is gone after 3 s, while the ps template it was copied from remains.
    Harness.wait(3);
    Assert.True(effect == null && ps != null);
  }

  [Fact]
  public void rotateOnTriggerTurnsEachDelayGroupOnItsOwn() {
    Harness.fresh();
    // Delays 0, 0 and 1 put targets 0 and 1 in one group and target 2 in a later one; only target
    // 1 loops.
    var targets = new[] { 0f, 0f, 1f }.Select((d, i) => new OnTriggerMonoBehaviour.Target(new GameObject("t" + i), d, false)).ToArray();
    targets[1].loop = true;
    var trigger = trigger<RotateOnTrigger>();
    trigger.rotation = new Vector3(0, 90, 0);
    // The asserts read time as milliseconds: the turn is about 45 degrees at 0.26 s and the full
    // 90 at 0.52 s.
    trigger.time = 500;
    trigger.targets = targets;
    float y(int i) => targets[i].gameObject.transform.eulerAngles.y;
    trigger.SendMessage("OnTriggerEnter", ball("enemy"));
    Harness.wait(0.6f);
    Assert.Equal(0, y(0));
    // Trace after this contact: target 0 finishes at about 0.5 s and stays at 90. Target 2 waits
    // out its 1 s delay, so it is still 0 at 0.98 s and at 90 by 1.54 s. The looping target 1 is
    // back near 0 at 0.98 s and near 90 again at 1.54 s.
    trigger.SendMessage("OnTriggerEnter", ball());
    Harness.wait(0.26f);
    Assert.InRange(y(0), 40, 50);
    Harness.wait(0.26f);
    Assert.Equal(90, y(0), 2);
    Assert.Equal(0, y(2));
    Harness.wait(0.46f);
    Assert.Equal(90, y(0), 2);
    Assert.InRange(y(1), 0, 8);
    Assert.Equal(0, y(2));
    Harness.wait(0.56f);
    Assert.Equal(90, y(2), 2);
    Assert.InRange(y(1), 80, 90.1f);
  }

  static Orbot.InGameHandling level() {
    Harness.fresh();
    Harness.startMenu();
    var world = new GameObject("World") { tag = "World" };
    new GameObject("floor").AddComponent<BoxCollider>().transform.parent = world.transform;
    // The Space key then starts the level, and after 0.2 s the screen is cast to LevelRun to take
    // its first orbot; gravity is turned off so the orbot does not drop during the waits.
    Menu.MenuBehaviour.initializeMenuHack(0, 1, 1, 0);
    Harness.key(KeyCode.Space);
    Harness.wait(0.2f);
    var orbot = ((Menu.Screens.LevelRun) Harness.screen).orbots[0];
    orbot.rigidbody.useGravity = false;
    return orbot;
  }

  static T trigger<T>() where T : Component => new GameObject(typeof(T).Name).AddComponent<T>();

  [Fact]
  public void fallTriggerDropsOnlyTheBall() {
    var orbot = level();
    var fall = trigger<FallOnColide>();
    // A plain "veik" ball is not the orbot, so the orbot must stay idle. Only the orbot's own
    // collider makes it busy, sets fell and plays "fall".
    fall.SendMessage("OnTriggerEnter", ball());
    Assert.False(orbot.isBusy());
    fall.SendMessage("OnTriggerEnter", orbot.collider);
    Assert.True(orbot.isBusy() && orbot.fell);
    Assert.True(orbot._ballMeta.actualBall.animation.IsPlaying("fall"));
  }

  [Fact]
  public void liftBoostsAndHoldsTheBallThenWaitsBeforeFiringAgain() {
    var orbot = level();
    var body = orbot.rigidbody;
    var wind = orbot.camera.GetComponentInChildren<ParticleSystem>();
    // The wind under the camera tracks speed: at 15 it plays with alpha between 0.3 and 0.42, at
    // 30 it is fully opaque, and at 5 it is fully clear.
    body.velocity = new Vector3(0, 0, 15);
    Harness.frames();
    Assert.True(wind.isPlaying && wind.renderer.enabled);
    Assert.InRange(wind.startColor.a, 0.3f, 0.42f);
    body.velocity = new Vector3(0, 0, 30);
    Harness.frames();
    Assert.Equal(1, wind.startColor.a);
    body.velocity = new Vector3(0, 0, 5);
    Harness.frames();
    Assert.Equal(0, wind.startColor.a);

    GeneralInfo.soundOn = true;
    var lift = trigger<LiftUp>();
    lift.vectorToLift = new Vector3(0, 12, 3);
    lift.playAnimation = true;
    body.angularVelocity = new Vector3(1, 0, 0);
    // The lift replaces the velocity with vectorToLift rather than adding to it. With soundOn it
    // also plays the orbot's audio and the "boostJump" animation.
    lift.SendMessage("OnTriggerEnter", orbot.collider);
    Assert.Equal(new Vector3(0, 12, 3), body.velocity);
    Assert.True(orbot.audio.isPlaying && orbot.isBusy());
    Assert.True(orbot._ballMeta.actualBall.animation.IsPlaying("boostJump"));
    Harness.wait(0.5f);
    Assert.Equal(Vector3.zero, body.angularVelocity);
    // While the orbot is held, its spin is stopped and it faces the camera's local rotation turned
    // by Euler(50, 180, 0), within one degree.
    var held = orbot.camera.transform.localRotation * Quaternion.Euler(50, 180, 0);
    Assert.True(Quaternion.Angle(held, orbot.transform.rotation) < 1);
    body.velocity = Vector3.forward * 10;
    // A second contact during the hold is ignored, so the velocity stays at 10 forward.
    lift.SendMessage("OnTriggerEnter", orbot.collider);
    Assert.Equal(Vector3.forward * 10, body.velocity);
    // By 1.1 s after the first contact the hold ends: the orbot is free, its earlier angular
    // velocity of 1 is back and "roll" plays. After one more second the lift fires again.
    Harness.wait(0.6f);
    Assert.False(orbot.isBusy());
    Assert.InRange(body.angularVelocity.x, 0.9f, 1);
    Assert.True(orbot._ballMeta.actualBall.animation.IsPlaying("roll"));
    Harness.wait(1);
    lift.SendMessage("OnTriggerEnter", orbot.collider);
    Assert.Equal(new Vector3(0, 12, 3), body.velocity);
  }

  [Fact]
  public void runZoneTurnsTheBallIntoARobotAndBack() {
    var orbot = level();
    var robot = orbot._ballMeta.actualBall.animation;
    var zone = trigger<RunZone>();
    zone.yRot = 90;
    // With conditionVelZNegative the zone only reacts while velocity.z is negative, so +13 is
    // ignored and -13 starts "toRobot".
    zone.conditionVelZNegative = true;
    orbot.rigidbody.velocity = new Vector3(0, 0, 13);
    zone.SendMessage("OnTriggerEnter", orbot.collider);
    Assert.False(robot.IsPlaying("toRobot"));
    orbot.rigidbody.velocity = new Vector3(0, 0, -13);
    zone.SendMessage("OnTriggerEnter", orbot.collider);
    Assert.True(robot.IsPlaying("toRobot") && orbot.isBusy());
    Harness.wait(1.1f);
    Assert.True(robot.IsPlaying("run"));
    // The run animation speed scales with current speed as 1.1 × speed / 13, so it is 1.1 at 13
    // and about 2.2 at 26; the orbot faces 270 degrees about y.
    Assert.Equal(1.1f * orbot.rigidbody.velocity.magnitude / 13, robot["run"].speed, 3);
    Assert.True(Quaternion.Angle(Quaternion.Euler(0, 270, 0), orbot.transform.rotation) < 1);
    // Leaving the zone frees the orbot and plays "toBall". Once that transition is over, a new
    // contact leaves "roll" playing.
    zone.SendMessage("OnTriggerExit", orbot.collider);
    Assert.False(orbot.isBusy());
    Assert.True(robot.IsPlaying("toBall"));
    Harness.wait(1.1f);
    zone.SendMessage("OnTriggerEnter", orbot.collider);
    Assert.True(robot.IsPlaying("roll"));

    // A zone with default settings turns the orbot into a robot at once, and a drop to speed 4 is
    // enough to turn it back within two frames.
    var slow = trigger<RunZone>();
    slow.SendMessage("OnTriggerEnter", orbot.collider);
    Assert.True(robot.IsPlaying("toRobot"));
    orbot.rigidbody.velocity = new Vector3(0, 0, 4);
    Harness.frames(2);
    Assert.True(robot.IsPlaying("toBall"));
  }
}

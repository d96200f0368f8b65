/*
 * These tests build small objects by hand, attach one game effect script to each and advance
 * simulated time through the Harness. They then compare positions, rotations, scales, materials
 * and lifetimes with values worked out from the scripts' speeds and delays. The helpers add a
 * component on a new object, set a private field by reflection and assert a float within a
 * tolerance. Each test starts from Harness.fresh, so no objects or settings carry over between
 * them.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class EffectTests {
  static T add<T>(string name = "o") where T : Component => new GameObject(name).AddComponent<T>();
  /// <summary>
  /// Reaches private instance fields declared on the object's own type, for setup the scripts do
  /// not expose.
  /// </summary>
  static void set(object o, string field, object value) => o.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
  static void near(float expected, float actual, float tolerance = 0.05f) => Assert.InRange(actual, expected - tolerance, expected + tolerance);

  [Fact]
  public void spinnersRotateByTheirSpeedsAndDelays() {
    Harness.fresh();
    // Rates follow from the expected angles: xRotation 90 gives 90 × 0.2 = 18 degrees after 0.2 s.
    var r = add<Rotate>(); r.xRotation = 90;
    var late = add<Rotate>(); late.yRotation = 90; late.yDelayMs = 500;
    var z = add<RotateOnZ>();
    var main = add<rotateOnY>(); main.mainHack = main.hackIt = true;
    var copy = add<rotateOnY>(); copy.hackIt = true;
    var own = add<rotateOnY>(); own.speed = 45;
    Harness.wait(0.2f);
    near(18, r.transform.eulerAngles.x, 0.5f);
    // yDelayMs 500 keeps this one still at 0.2 s; at 0.8 s it has turned for 0.3 s, so 90 × 0.3 =
    // 27.
    near(0, late.transform.eulerAngles.y, 0.01f);
    Harness.wait(0.6f);
    near(27, late.transform.eulerAngles.y, 2);
    // At 0.8 s RotateOnZ is at 48 degrees, which is 60 per second; the main hacked spinner is at
    // 72, which is 90 per second.
    near(48, z.transform.eulerAngles.z, 0.5f);
    near(72, main.transform.eulerAngles.y, 0.5f);
    // The main spinner publishes its angles in GeneralInfo.hackedRotation, and the copy, which has
    // hackIt but not mainHack, ends up at the same angles.
    Assert.Equal(GeneralInfo.hackedRotation, main.transform.eulerAngles);
    Assert.True((main.transform.eulerAngles - copy.transform.eulerAngles).magnitude < 0.01f);
    // speed 45 gives 45 × 0.8 = 36 degrees.
    near(36, own.transform.eulerAngles.y, 0.5f);
  }

  [Fact]
  public void scalersGrowShrinkAndRemoveTheirObjects() {
    Harness.fresh();
    var remove = add<RemoveAfter>(); remove.delay = 1.5f;
    var jitter = add<ScaleAround>(); jitter.transform.localScale = new Vector3(2, 3, 4);
    var shrink = add<ScaleDownIfRendered>(); shrink.gameObject.AddComponent<MeshRenderer>();
    Engine.setScreen(1920, 1080);
    var width = add<ScaleWidthFromHeight>(); width.transform.localScale = new Vector3(2, 1, 1);
    Harness.wait(0.9f);
    // Halfway through its 1.5 s delay the RemoveAfter object has scaled to about 1.675, and it has
    // shrunk again ten frames later.
    near(1.675f, remove.transform.localScale.x);
    // ScaleDownIfRendered leaves the scale alone while its renderer is not visible.
    Assert.Equal(Vector3.one, shrink.transform.localScale);
    // With a 1920 × 1080 screen, the width of 2 becomes 1.125, which equals 2 × 1080 / 1920.
    near(1.125f, width.transform.localScale.x, 0.001f);
    // ScaleAround only jitters x, and only upward by at most 0.03, leaving y and z as set.
    for (var i = 0; i < 10; i++, Harness.frames()) Assert.InRange(jitter.transform.localScale.x, 2, 2.03f);
    Assert.Equal(new Vector3(3, 4), new Vector3(jitter.transform.localScale.y, jitter.transform.localScale.z));
    shrink.renderer.isVisible = true;
    Harness.frames(10);
    // Once visible, the scale is multiplied by 0.975 each frame, so after ten frames it is 0.975
    // to the power 10, about 0.776.
    near(Mathf.Pow(0.975f, 10), shrink.transform.localScale.x, 0.001f);
    Assert.True(remove.transform.localScale.x < 1.675f);
    Harness.wait(1);
    // RemoveAfter has passed its delay and the shrinking object is gone too, while the jitter and
    // width objects remain.
    Assert.True(remove == null && shrink == null);
    Assert.True(jitter != null && width != null);
  }

  [Fact]
  public void followersTrackTheCameraAndTheirTargets() {
    Harness.fresh();
    add<Camera>().tag = "MainCamera";
    Camera.main.transform.position = new Vector3(10, 5, 0);
    var look = add<LookAtCamera>();
    var flat = add<LookAtCamera>(); flat.fY = true;
    var follow = add<fallowPosition>(); follow.obj = new GameObject(); follow.transform.position = new Vector3(0, 0, -7);
    follow.obj.transform.position = new Vector3(3, 4, 5);
    var moove = add<mooveOnZ>(); moove.transform.position = new Vector3(5, 5, 0);
    Harness.wait(1);
    // With the camera at (10, 5, 0) and the object at the origin, forward points at the camera; fY
    // flattens the height, so it faces straight along x.
    Assert.True((look.transform.forward - new Vector3(10, 5, 0).normalized).magnitude < 0.01f);
    Assert.True((flat.transform.forward - Vector3.right).magnitude < 0.01f);
    // fallowPosition copies the target's x and y but keeps its own z of -7.
    Assert.Equal(new Vector3(3, 4, -7), follow.transform.position);
    // mooveOnZ moves about 14 units down z in the first second and leaves x at 5; 0.3 s later it
    // is at x 0, y -1.2 with z near 18.
    near(-14, moove.transform.position.z, 0.1f);
    Assert.Equal(5, moove.transform.position.x);
    Harness.wait(0.3f);
    var p = moove.transform.position;
    Assert.Equal(new Vector2(0, -1.2f), new Vector2(p.x, p.y));
    Assert.InRange(p.z, 17.7f, 18f);
  }

  [Fact]
  public void lightningCyclesUvFramesOnItsLastQuad() {
    Harness.fresh();
    var go = new GameObject("lightning");
    var mf = go.AddComponent<MeshFilter>();
    // The twelve uv points have x = 0.01 × index, so any shift shows up as the difference from
    // that value.
    mf.sharedMesh = new Mesh { uv = Enumerable.Range(0, 12).Select(i => new Vector2(0.01f * i, 0)).ToArray() };
    go.AddComponent<LightningAnimation>();
    var offsets = new List<float>();
    for (var i = 0; i < 65; i++) {
      Harness.frames();
      var uv = mf.mesh.uv;
      // Frames where the mesh has no uv yet are skipped.
      if (uv.Length == 0) continue;
      // Only the last quad, uv 8 to 11, is shifted, and all four of its points move by the same
      // offset; uv 7 keeps its x.
      Assert.Equal(0.07f, uv[7].x);
      var o = uv[8].x - 0.08f;
      Assert.Equal(o, uv[11].x - 0.11f, 4);
      // An offset is recorded only when it changes, so the list is the order of distinct frames,
      // which repeats after five.
      if (offsets.Count == 0 || Mathf.Abs(offsets.Last() - o) > 1e-4f) offsets.Add(o);
    }
    Assert.Equal(new[] { 0, 0.413f, 0.557f, 0.696f, 0.848f, 0, 0.413f, 0.557f }, offsets.Take(8).Select(x => Mathf.Round(x * 1000) / 1000));
  }

  [Fact]
  public void menuRobotRollsTurnsRunsBackAndRollsAgainOnlyWhenShown() {
    Harness.fresh();
    // Only a MenuAnimations whose robotNr equals activeRobot, here 2, animates; the one with robot
    // 1 stays at the origin with its trail hidden.
    GeneralInfo.activeRobot = 2;
    MenuAnimations make(int nr) {
      var parent = new GameObject("parent");
      var robot = new GameObject("robot");
      robot.transform.parent = parent.transform;
      robot.AddComponent<Animation>();
      var trail = new GameObject("trail");
      trail.AddComponent<MeshRenderer>().enabled = false;
      var m = robot.AddComponent<MenuAnimations>();
      m.robotNr = nr; m.trailObj = trail; m.objToScale = trail; m.parentObject = parent;
      return m;
    }
    var shown = make(2);
    var hidden = make(1);
    Harness.wait(0.2f);
    Assert.True(shown.animation.IsPlaying("roll") && shown.trailObj.renderer.enabled);
    // The parent moves 0.6 in z in 0.2 s while rolling with the trail shown.
    near(0.6f, shown.parentObject.transform.position.z);
    Harness.wait(0.8f);
    Assert.True(shown.animation.IsPlaying("toRobot"));
    Assert.True(shown.transform.rotation == Quaternion.identity);
    // At 1 s it changes to a robot with the rotation reset and the trail scaled down to 0.001 in
    // z.
    near(0.001f, shown.objToScale.transform.localScale.z, 0.0001f);
    Harness.wait(1);
    Assert.True(shown.animation.IsPlaying("run"));
    Assert.False(shown.trailObj.renderer.enabled);
    Harness.wait(3);
    Assert.True(shown.animation.IsPlaying("toBall"));
    // By 5 s it has run back, so the parent is about 4.5 behind its 0.96 mark, and 0.6 s later it
    // rolls again with the trail on.
    near(0.96f - 4.5f, shown.parentObject.transform.position.z, 0.1f);
    Harness.wait(0.6f);
    Assert.True(shown.animation.IsPlaying("roll") && shown.trailObj.renderer.enabled);
    Assert.Equal(Vector3.zero, hidden.parentObject.transform.position);
    Assert.False(hidden.trailObj.renderer.enabled);
  }

  [Fact]
  public void skinFollowsTheActiveRobotAndItsSkin() {
    Harness.fresh();
    GeneralInfo.prepare();
    // The active ball is robot 2 with skin 4; the renderer is then given a new material by hand to
    // see whether the script replaces it.
    GeneralInfo.setActiveBall(2, 4);
    var skin = add<MeshRenderer>().gameObject.AddComponent<DressCorrectSkin>();
    skin.robotNr = 2;
    Harness.frames();
    var worn = skin.renderer.material = new Material(Shader.Find("Diffuse"));
    Harness.frames(3);
    Assert.True(skin.renderer.enabled);
    Assert.Same(worn, skin.renderer.sharedMaterial);
    GeneralInfo.setActiveBall(1, 1);
    Harness.frames();
    // While another robot is active the renderer is hidden but its material is left alone; only a
    // skin change on robot 2 swaps the material.
    Assert.False(skin.renderer.enabled);
    Assert.Same(worn, skin.renderer.sharedMaterial);
    GeneralInfo.setActiveBall(2, 5);
    Harness.frames();
    Assert.True(skin.renderer.enabled);
    Assert.NotSame(worn, skin.renderer.sharedMaterial);
  }

  [Fact]
  public void cardSplitsIntoTrianglesAndGoes() {
    Harness.fresh();
    var card = new GameObject("card");
    card.AddComponent<Animator>();
    // A quad made of two triangles, so removeCard should split it into exactly two pieces.
    card.AddComponent<MeshFilter>().sharedMesh = new Mesh {
      vertices = new[] { Vector3.zero, Vector3.right, Vector3.up, Vector3.one },
      normals = new Vector3[4], uv = new Vector2[4], triangles = new[] { 0, 1, 2, 2, 1, 3 }
    };
    card.AddComponent<MeshRenderer>().materials = new[] { new Material(Shader.Find("Diffuse")) };
    var glow = add<MeshFilter>("Glow").gameObject;
    glow.AddComponent<MeshRenderer>().transform.parent = card.transform;
    var name = add<TextMesh>();
    name.transform.parent = card.transform;
    var script = card.AddComponent<CardScript>();
    script.playerName = name;
    Harness.frames();
    script.removeCard();
    Harness.frames();
    Assert.False(name.gameObject.activeSelf);
    Assert.False(card.GetComponent<Animator>().enabled);
    Assert.False(card.renderer.enabled);
    // The Glow child is destroyed, the name and animator are switched off, and each triangle
    // becomes its own three-vertex child with a velocity.
    Assert.True(glow == null);
    var pieces = card.transform.Cast<Transform>().Where(t => t.name.StartsWith("Triangle")).ToArray();
    Assert.Equal(new[] { "Triangle 0", "Triangle 1" }, pieces.Select(t => t.name));
    Assert.All(pieces, t => Assert.Equal(3, t.GetComponent<MeshFilter>().mesh.vertices.Length));
    Assert.All(pieces, t => Assert.NotEqual(Vector3.zero, t.rigidbody.velocity));
    Harness.wait(9.7f);
    // The card is still there after 9.7 more seconds and is gone 0.2 s later.
    Assert.True(card != null);
    Harness.wait(0.2f);
    Assert.True(card == null);
  }

  [Fact]
  public void worldTextureClippingMemorySamsungAndMusicStart() {
    Harness.fresh();
    Texture t1 = new Texture2D(1, 1), t2 = new Texture2D(1, 1), fallback = new Texture2D(1, 1);
    var sw = add<MeshRenderer>().gameObject.AddComponent<SwitchTextureByWorld>();
    sw.renderer.sharedMaterial = new Material(Shader.Find("Diffuse"));
    set(sw, "worldsToTexture", new[] {
      new SwitchTextureByWorld.WorldsToTexture { worlds = new[] { 0, 2 }, texture = t1 },
      new SwitchTextureByWorld.WorldsToTexture { worlds = new[] { 2, 3 }, texture = t2 } });
    set(sw, "defaultTexture", fallback);
    // World 2 is in both entries; the first entry that lists the world wins, so it gets t1, and
    // world 5, which is in neither, gets defaultTexture.
    sw.init(2);
    Assert.Same(t1, sw.renderer.material.mainTexture);
    sw.init(3);
    Assert.Same(t2, sw.renderer.material.mainTexture);
    sw.init(5);
    Assert.Same(fallback, sw.renderer.material.mainTexture);

    var clip = add<Camera>().gameObject.AddComponent<ClippingOptimizer>();
    clip.minClipping = 900;
    Harness.wait(1);
    // After a second the far plane is 1000. Each 0.05 s step then cuts it by 2 percent: 903.9
    // after five steps, one more to about 885.8 once it is below minClipping 900, and then no
    // further change.
    Assert.Equal(1000, clip.camera.farClipPlane);
    for (var i = 0; i < 5; i++) Engine.step(0.05f);
    near(1000 * Mathf.Pow(0.98f, 5), clip.camera.farClipPlane, 0.5f);
    for (var i = 0; i < 10; i++) Engine.step(0.05f);
    near(1000 * Mathf.Pow(0.98f, 6), clip.camera.farClipPlane, 0.5f);

    PlayerPrefs.SetInt("kept", 1);
    var samsung = new GameObject("samsung");
    samsung.AddComponent<ClearMemory>();
    samsung.AddComponent("DisableOnNonSamsung");
    // Adding DisableOnNonSamsung by name destroys the object at once, so its ClearMemory never
    // clears PlayerPrefs; a ClearMemory on its own clears them within a frame.
    Assert.True(samsung == null);
    Harness.frames();
    Assert.Equal(1, PlayerPrefs.GetInt("kept"));
    add<ClearMemory>();
    Harness.frames();
    Assert.Equal(0, PlayerPrefs.GetInt("kept"));

    var music = add<AudioSource>().gameObject.AddComponent<skipStartMusic>();
    music.startPos = 12.5f;
    Harness.frames();
    // skipStartMusic moves the audio time to startPos on its first frame.
    Assert.Equal(12.5f, music.audio.time);
  }

  [Fact]
  public void crashDropsSevenPartsUnlessToldNotTo() {
    Harness.fresh();
    var crash = new GameObject("crash");
    crash.transform.position = new Vector3(4, 5, 6);
    crash.AddComponent<ParticleSystem>();
    crash.AddComponent<PlayOnCrash>();
    var parts = crash.transform.Cast<Transform>().ToArray();
    // PlayOnCrash drops seven parts as soon as it is added to an active object; the fifth
    // character of their names gives part numbers 1, 1, 2, 2, 3, 3 and 4, all within 0.2 of the
    // crash and at least one moving.
    Assert.Equal(new[] { 1, 1, 2, 2, 3, 3, 4 }, parts.Select(p => p.name[4] - '0').OrderBy(n => n));
    Assert.All(parts, p => Assert.True((p.position - crash.transform.position).magnitude < 0.2f));
    Assert.Contains(parts, p => p.rigidbody.velocity != Vector3.zero);
    Assert.True(crash.particleSystem.isPlaying);
    // The quiet object is inactive while dropParts is cleared by reflection; once activated it
    // plays its particles but adds no children.
    var quiet = new GameObject("quiet");
    quiet.SetActive(false);
    quiet.AddComponent<ParticleSystem>();
    set(quiet.AddComponent<PlayOnCrash>(), "dropParts", false);
    quiet.SetActive(true);
    Assert.Equal(0, quiet.transform.childCount);
    Assert.True(quiet.particleSystem.isPlaying);
  }
}

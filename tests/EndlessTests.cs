/*
 * Tests the endless generator, the level tester, Facebook score handling and the mode-choice menu,
 * each starting from Harness.fresh() so earlier tests leave no progress or static state behind.
 * The endless test hands small template pieces to an Endless component on a ball. After every
 * frame it records each new piece found beside the ball, then moves the ball onto the newest piece
 * so building goes on. The score test runs from JSON parsing through GameFBScores and
 * FBScoreBeater to the card shown during an endless LevelRun.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using Data;
using Facebook;
using Menu;
using Menu.Screens;
using UnityEngine;
using UnityEngine.StandIn;
using Utils;
using Utils.Facebook;
using Xunit;
using Random = UnityEngine.Random;

public class EndlessTests {
  /// <summary>
  /// Builds an inactive template. Its presetInfo holds the offset to the next piece, measured in
  /// this piece's own frame, a turn counted in quarter turns, and the pipe flags.
  /// </summary>
  static GameObject piece(string name, Vector3 distance, int turn = 0, bool startsPipe = false, bool invertPipe = false) {
    var go = new GameObject(name);
    var info = go.AddComponent<presetInfo>();
    info.distance = distance; info.turn = turn; info.startsPipe = startsPipe; info.invertPipe = invertPipe;
    new GameObject("floor").AddComponent<MeshCollider>().transform.parent = go.transform;
    go.SetActive(false);
    return go;
  }

  /// <summary>
  /// Uses a tolerance of 0.01 because positions pass through quaternion rotations and don't come
  /// out as exact floats.
  /// </summary>
  static void near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);

  [Fact]
  public void endlessBuildsAheadAlongItsHeadingRisesLevelsThroughAGateKeeps18PiecesAndEndsBelowTheLowestPiece() {
    Harness.fresh();
    Random.seed = 7;
    LevelState.levelTime = 0;
    var cam = new GameObject("Main Camera") { tag = "MainCamera" };
    cam.AddComponent<Camera>();
    var sky = cam.AddComponent<Skybox>();
    var straight = new Vector3(0, 0, 10);
    var world1 = new[] {
      piece("Start", straight), piece("S", straight), piece("R", new Vector3(5, 0, 5), 1), piece("L", new Vector3(-5, 0, 5), -1),
      piece("sp", straight, invertPipe: true), piece("ps", straight, startsPipe: true, invertPipe: true), piece("P", straight, startsPipe: true)
    };
    var world2 = new[] { piece("Start", straight), piece("S2", new Vector3(0, -2, 10)) };
    var gate = new GameObject("Gate") { tag = "EndlessGate" };
    gate.AddComponent<BoxCollider>();
    gate.SetActive(false);
    var ball = new GameObject("Ball");
    ball.AddComponent<Endless>().initialize(new Endless.Assets(world1, world2, world2, gate));

    var built = new List<(GameObject go, Vector3 at, Vector3 forward, presetInfo info)>();
    // Each frame steps the engine and adds every unseen presetInfo child of the ball's parent, in
    // order of appearance. It then puts the ball at the newest piece's x and z, with its height
    // taken from y. built.Last() throws if nothing has been built yet.
    void run(int frames, Func<float> y) {
      for (var i = 0; i < frames; i++) {
        Harness.frames();
        foreach (Transform t in ball.transform.parent)
          if (t.GetComponent<presetInfo>() && built.All(b => b.go != t.gameObject))
            built.Add((t.gameObject, t.position, t.forward, t.GetComponent<presetInfo>()));
        var last = built.Last().at;
        ball.transform.position = new Vector3(last.x, y(), last.z);
      }
    }

    run(1, () => 0);
    near(new Vector3(0, -1, 5), built[0].at);
    near(Vector3.forward, built[0].forward);
    Assert.Equal("gridas1", sky.material.name);
    // Runs forty frames, then single frames until an odd number of invertPipe pieces (sp or ps)
    // exist, before the clock is raised to 150.
    run(40, () => 0);
    while (built.Count(b => b.info.invertPipe) % 2 == 0) run(1, () => 0);
    LevelState.levelTime = 150;
    run(10, () => 0);
    // Each piece follows from the one before it. For example, a piece at (0,-1,5) facing +z with
    // R's offset (5,0,5) and turn 1 puts the next piece at (5,-1,10) facing +x. That is because
    // LookRotation(+z) is the identity and Euler(0,90,0) turns +z into +x.
    for (var i = 1; i < built.Count; i++) {
      var prev = built[i - 1];
      near(prev.at + Quaternion.LookRotation(prev.forward) * prev.info.distance, built[i].at);
      near(Quaternion.Euler(0, 90 * prev.info.turn, 0) * prev.forward, built[i].forward);
    }
    Assert.Contains(built, b => Mathf.Abs(b.forward.x) > 0.99f);
    Assert.Contains(built, b => b.go.name == "sp(Clone)");
    var gateClone = GameObject.FindGameObjectWithTag("EndlessGate");
    // The gate clone stands exactly on a Start clone. Every piece after it is S2 from world2, and
    // the piece just before it is ps.
    var afterGate = built.First(b => b.go.name == "Start(Clone)" && b.go.transform.position == gateClone.transform.position);
    Assert.All(built.Skip(built.IndexOf(afterGate) + 1), b => Assert.Equal("S2(Clone)", b.go.name));
    Assert.Equal("ps(Clone)", built[built.IndexOf(afterGate) - 1].go.name);
    // The parent holds the ball plus the pieces, so 18 pieces are kept.
    Assert.Equal(18, ball.transform.parent.childCount - 1);
    ball.SendMessage("OnTriggerEnter", gateClone.GetComponent<Collider>());
    Assert.Equal("gridas2", sky.material.name);

    // With the ball held 9.5 under the lowest piece, each frame still adds one piece. At 30 under
    // the lowest piece recorded beforehand, five frames add none. The lambda runs every frame, so
    // the lowest piece is taken again as built grows.
    var lowest = built.Min(b => b.at.y);
    var count = built.Count;
    run(3, () => built.Min(b => b.at.y) - 9.5f);
    Assert.Equal(count + 3, built.Count);
    run(2, () => built.Min(b => b.at.y) - 10.5f);
    count = built.Count;
    run(5, () => lowest - 30);
    Assert.Equal(count, built.Count);
  }

  [Fact]
  public void levelTesterStartsItsLevelThroughTheMenuAndStepsAsideForARunningMenu() {
    Harness.fresh();
    // "Level3_7" is read as world index 2 and level 7. A Main builder is registered because the
    // tester starts its level through the menu.
    Engine.loadedLevelName = "Level3_7";
    Engine.sceneBuilders["Main"] = Harness.mainScene;
    var level = new GameObject("World") { tag = "World" };
    level.AddComponent<BoxCollider>();
    level.AddComponent<LevelTester>();
    Harness.frames(3);
    Assert.IsType<LevelStart>(Harness.screen);
    Assert.Equal(2, GeneralInfo.selectedWorld);
    Assert.True(Harness.drew(GeneralInfo.getWorldName(2) + " Level 7"));

    Harness.fresh();
    Harness.startMenu();
    var screen = Harness.screen;
    // With the menu already running, the tester component is gone and compares equal to null,
    // while its "Level" object stays. The menu's screen and StartedFromLevel are untouched.
    var tester = new GameObject("Level").AddComponent<LevelTester>();
    Harness.frames(2);
    Assert.True(tester == null);
    Assert.NotNull(GameObject.Find("Level"));
    Assert.Same(screen, Harness.screen);
    Assert.False(GeneralInfo.StartedFromLevel);
  }

  static FBScore score(string id, long points) => new FBScore(new FBUser(id, "name " + id), new FBApp("app", "app"), points);

  [Fact]
  public void scoresParseFromAResponseAndAreBeatenOnceEachAsTheRunPassesThem() {
    Harness.fresh();
    var parsed = FBScore.fromResult(new FBResult(
      "{\"data\":[{\"user\":{\"id\":\"1\",\"name\":\"Ann\"},\"application\":{\"id\":\"9\",\"name\":\"app\"},\"score\":120}," +
      "{\"user\":{\"id\":\"2\",\"name\":\"Bob\"},\"application\":{\"id\":\"9\",\"name\":\"app\"},\"score\":80}]}")).get;
    Assert.Equal(new[] { "Ann 120 app", "Bob 80 app" }, parsed.Select(s => s.user.name + " " + s.score + " " + s.application.name));
    Assert.False(FBScore.fromResult(new FBResult("", "no network")).isDefined);
    Assert.Contains("Warning: FBScore#fromResult - result.Error: no network", Engine.log);

    // myScoreIndex is the given user's position in the list, so "2" is second and gets index 1. An
    // id that isn't in the list throws.
    Assert.Equal(1, GameFBScores.apply("2", parsed).myScoreIndex);
    Assert.Throws<IllegalStateException>(() => GameFBScores.apply("3", parsed));

    var all = new[] { score("a", 10), score("b", 30), score("me", 40), score("c", 60), score("d", 65), score("e", 100) };
    var beaten = new List<string>();
    var beater = new FBScoreBeater(GameFBScores.apply("me", all), 20, 10, s => beaten.Add(s.user.id));
    Assert.Contains("API GET /b/picture", FB.calls);
    // With "me" at 40, 25 reports nothing and 30 reports b once, though it is sent twice. 45
    // reports nothing, and 70 reports c but not d at 65. 100 reports e, and at 200 nothing is left
    // to beat.
    foreach (var points in new long[] { 25, 30, 30, 45, 70, 70, 99, 100, 200 }) beater.currentScore = points;
    Assert.Equal(new[] { "b", "c", "e" }, beaten);
    Assert.False(beater.nextToBeat.isDefined);

    Harness.startMenu();
    var menuScreen = Harness.screen;
    var holder = new GameObject("CardHolder");
    // The board starts empty and is filled twice before the clock reaches 45. The single card
    // under CardHolder then shows a's name as "name\na".
    var board = RxRef.a(F.none<GameFBScores>());
    MenuBehaviour.menu.screen = new LevelRun(menuScreen,
      new InGameRunningScreen.GameResources(new GameObject[0], new Orbot.InGameHandling[0], 0), new EndlessGameMode(board, 0));
    board.value = F.some(GameFBScores.apply("me", new[] { score("me", 10), score("a", 30), score("b", 60) }));
    board.value = F.some(GameFBScores.apply("me", new[] { score("me", 10), score("a", 40), score("b", 60) }));
    LevelState.levelTime = 45;
    Assert.Equal(new[] { "name\na" }, holder.GetComponentsInChildren<TextMesh>().Select(t => t.text));
    MenuBehaviour.menu.screen = menuScreen;
    LevelState.levelTime = 70;
    Assert.Equal(1, holder.transform.childCount);
  }

  [Fact]
  public void chooseModeOpensCampaignOrChallengeAndTheChallengeBoardPages() {
    Harness.fresh();
    Harness.startMenu();
    var choose = new ChooseMode(Harness.screen);
    MenuBehaviour.menu.screen = choose;
    Harness.frames();
    Harness.click("Campaign");
    Assert.IsType<WorldSelection>(Harness.screen);
    MenuBehaviour.menu.screen = choose;
    Harness.frames();
    Harness.click("Challenge");
    Assert.IsType<EndlessMenuScreen>(Harness.screen);
    Harness.frames();
    Assert.False(Harness.drew("name 0"));
    Harness.key(KeyCode.Escape);
    Assert.Same(choose, Harness.screen);

    FB.testLoggedIn = true;
    try {
      MenuBehaviour.menu.screen = new EndlessMenuScreen(choose);
      Harness.frames();
      // Lists which of the indices 0 to 5 have a "name i" drawn. Five entries fit on one page.
      string board() => string.Join(",", Enumerable.Range(0, 6).Where(i => Harness.drew("name " + i)));
      Assert.Equal("0,1,2,3,4", board());
      Assert.True(Harness.drew("110"));
      float top(string what) => Harness.find(what).rect.y;
      Assert.True(top("name 0") < top("20") && top("20") < top("name 1"));
      void page(string button) { Harness.click(button); Harness.frames(); }
      // "<" on the first page changes nothing, ">" shows an empty page, and "<" brings the first
      // page back.
      page("<");
      Assert.Equal("0,1,2,3,4", board());
      page(">");
      Assert.Equal("", board());
      page("<");
      Assert.Equal("0,1,2,3,4", board());
    } finally { FB.testLoggedIn = false; }
  }
}

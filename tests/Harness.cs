// Plays the engine's part as host/Program.cs does, for the tests: a fresh install (empty progress) and the game's
// once-a-process state put back, the Main scene's objects, frames, and finding what OnGUI drew.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Menu;
using UnityEngine;
using UnityEngine.StandIn;

public static class Harness {
  public const float step = 0.02f;

  static Harness() {
    Environment.SetEnvironmentVariable("GAME_CONFIG_PATH", Path.Combine(AppContext.BaseDirectory, "config.json"));
  }

  /// <summary>A new install: no progress, no objects, the game's static start-up state cleared.</summary>
  public static void fresh() {
    var prefs = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N") + ".json");
    Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
    Engine.reset();
    processStatics();
    GeneralInfo.StartedFromLevel = false;
    GeneralInfo.selectedWorld = 0;
  }

  /// <summary>What a new process starts without: the menu, GeneralInfo's preparation, the highscores service, the run's counters and checkpoints.</summary>
  static void processStatics() {
    setStatic(typeof(MenuBehaviour), "menu", null);
    setStatic(typeof(GeneralInfo), "prepared", false);
    setStatic(typeof(Highscores.Highscores), "_instance", null);
    Utils.LevelState.refreshInfo(null);
    Array.Clear((Array)typeof(Checkpoint).GetField("snapshots", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null));
    setStatic(typeof(Checkpoint), "snapshotInProgress", false);
  }

  /// <summary>A restart of the game on the same progress: the running game quits (saving PlayerPrefs) first.</summary>
  public static void restart() {
    Engine.quit();
    Engine.reset();
    processStatics();
  }

  /// <summary>What the Main scene holds: the main camera and the menu object, then one frame.</summary>
  public static Menu.Menu startMenu() {
    mainScene();
    Engine.step(step);
    return MenuBehaviour.menu;
  }

  /// <summary>The host's Main scene objects without running a frame (a builder for Engine.sceneBuilders["Main"]).</summary>
  public static void mainScene() => Program.mainScene();

  public static ScreenBase screen => MenuBehaviour.menu.screen;

  public static void frames(int n = 1) { for (var i = 0; i < n; i++) Engine.step(step); }
  public static void wait(float seconds) => Engine.run(seconds, step);
  public static void key(KeyCode key) { Engine.pressKey(key); Engine.step(step); }

  /// <summary>What OnGUI drew last frame whose text or texture name holds the given words.</summary>
  public static Drawn find(string what) =>
    Engine.drawn.LastOrDefault(d => (d.text != null && d.text.Contains(what)) || (d.texture != null && d.texture.Contains(what)));

  public static bool drew(string what) => find(what) != null;

  /// <summary>Clicks the middle of what was drawn last frame, then runs one frame.</summary>
  public static void click(string what) {
    var d = find(what) ?? throw new InvalidOperationException("Nothing drawn holds '" + what + "': "
      + string.Join(", ", Engine.drawn.Select(x => x.kind + " " + x.text + " " + x.texture)));
    Engine.click(d.rect.x + d.rect.width / 2, d.rect.y + d.rect.height / 2);
    Engine.step(step);
  }

  public static void setStatic(Type type, string name, object value) {
    const BindingFlags flags = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
    var field = type.GetField(name, flags);
    if (field != null) field.SetValue(null, value);
    else type.GetProperty(name, flags).SetValue(null, value);
  }
}

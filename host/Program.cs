// The start: plays the part of Unity loading the Main scene. It sets the screen, creates what the
// Main scene holds that the game looks up (the main camera and the object carrying MenuBehaviour),
// runs frames on a fixed step and turns lines from standard input into input. GAME_DEVICE=phone runs it as a phone:
// a handheld device with a touch screen.
using System;
using System.IO;
using System.Linq;
using Menu;
using UnityEngine;
using UnityEngine.StandIn;

static class Program {
  const float step = 0.02f;

  static void Main() {
    if (Environment.GetEnvironmentVariable("PLAYERPREFS_PATH") == null)
      Environment.SetEnvironmentVariable("PLAYERPREFS_PATH",
        Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ball-game-playerprefs.json"));
    if (Environment.GetEnvironmentVariable("GAME_CONFIG_PATH") == null)
      Environment.SetEnvironmentVariable("GAME_CONFIG_PATH", Path.Combine(AppContext.BaseDirectory, "config.json"));

    Engine.reset();
    Engine.setScreen(1280, 720);
    if (Environment.GetEnvironmentVariable("GAME_DEVICE") == "phone") Engine.deviceType = DeviceType.Handheld;
    mainScene();
    Engine.step(step);
    print();

    string line;
    while (!Engine.quitRequested && (line = Console.ReadLine()) != null) {
      var words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
      if (words.Length == 0) continue;
      if (words[0] == "quit") break;
      switch (words[0]) {
        case "key" when words.Length > 1 && Enum.TryParse(words[1], true, out KeyCode key): Engine.pressKey(key); Engine.step(step); break;
        case "click" when point(words, out var x, out var y): Engine.click(x, y); Engine.step(step); break;
        case "touch" when point(words, out var x, out var y):
          // Unity's touch position counts y from the bottom; as on a phone, the touch reaches the GUI as a click too.
          Engine.touches.Add(new Touch { position = new Vector2(x, Screen.height - y), phase = TouchPhase.Began });
          Engine.click(x, y); Engine.step(step); Engine.touches.Clear(); break;
        case "wait": Engine.run(float.Parse(words[1]), step); break;
        default: Console.WriteLine("? key NAME | click X Y | touch X Y | wait SECONDS | quit"); continue;
      }
      // A screen changed from OnGUI draws from the next frame on.
      if (words[0] != "wait") Engine.step(step);
      print();
    }
    Engine.quit();
  }

  static bool point(string[] words, out float x, out float y) {
    y = 0;
    return float.TryParse(words.ElementAtOrDefault(1), out x) && float.TryParse(words.ElementAtOrDefault(2), out y);
  }

  /// <summary>What the Main scene holds that the game looks up: the main camera and the menu object.</summary>
  internal static void mainScene() {
    var camera = new GameObject("Main Camera");
    camera.tag = "MainCamera";
    camera.AddComponent<Camera>();
    camera.AddComponent<Skybox>();
    camera.AddComponent<AudioSource>();
    camera.AddComponent<AudioListener>();
    camera.AddComponent<MuteMusic>();
    new GameObject("Menu").AddComponent<MenuBehaviour>();
  }

  static void print() {
    var screen = MenuBehaviour.menu == null ? "(none)" : MenuBehaviour.menu.screen.GetType().Name;
    Console.WriteLine("screen: " + screen);
    foreach (var d in Engine.drawn) {
      var what = (d.text ?? "").Replace("\n", "\\n");
      if (d.texture != null) what += (what.Length > 0 ? " " : "") + "[" + d.texture + "]";
      Console.WriteLine(string.Format("  {0} {1} at ({2:0},{3:0} {4:0}x{5:0})",
        d.kind, what, d.rect.x, d.rect.y, d.rect.width, d.rect.height));
    }
    foreach (var url in Engine.openedUrls) Console.WriteLine("  OpenURL: " + url);
    Engine.openedUrls.Clear();
    foreach (var entry in Engine.log) if (!entry.StartsWith("Log: ")) Console.WriteLine("  " + entry.Replace("\n", "\\n"));
    Engine.log.Clear();
  }
}

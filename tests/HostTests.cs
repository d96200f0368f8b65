/*
 * Runs the host's private static Main by reflection, feeding a script of commands as standard
 * input, and checks the screen trace it prints. The first two sessions share progress through
 * PlayerPrefs, and a third session runs as a phone.
 */
using System;
using System.IO;
using System.Reflection;
using Menu;
using UnityEngine.StandIn;
using Xunit;

public class HostTests {
  /// <summary>
  /// The console streams are restored in finally even if Main throws. CRLF is turned into LF so the
  /// asserted text matches on any platform.
  /// </summary>
  static string runHost(string input) {
    var main = typeof(Program).GetMethod("Main", BindingFlags.Static | BindingFlags.NonPublic);
    var (stdin, stdout) = (Console.In, Console.Out);
    var output = new StringWriter();
    Console.SetIn(new StringReader(input));
    Console.SetOut(output);
    try { main.Invoke(null, null); }
    finally { Console.SetIn(stdin); Console.SetOut(stdout); }
    return output.ToString().Replace("\r\n", "\n");
  }

  /// <summary>
  /// Waits past the splashes, presses Space and clicks 640,313 to reach WorldSelection. It then
  /// clicks 1187,72, which lies inside btn_more's rect (1133,36 108x72).
  /// </summary>
  const string toWorldsAndTopMenu = "wait 6.1\nkey Space\nwait 0.5\nclick 640 313\nclick 1187 72\n";

  [Fact]
  public void hostPlaysASessionFromStandardInputAndKeepsProgress() {
    Harness.fresh();
    var first = runHost(toWorldsAndTopMenu + "click 863 68\nclick 1\ntouch 1 x\nclick 539 68\nclick 540 302\n");
    Assert.StartsWith("screen: SplashScreen\n  DrawTexture", first);
    Assert.Contains("screen: WorldSelection\n  DrawTexture [buttons/btn_less] at (1133,36 108x72)\n", first);
    Assert.Contains("\n? key NAME | click X Y | touch X Y | wait SECONDS | quit\n? key NAME", first);
    Assert.EndsWith("  OpenURL: " + Data.Links.MELVIFEN + "\n", first);

    // Only the menu and GeneralInfo's prepared flag are reset, not PlayerPrefs. So the first run's
    // click at 863,68, inside the sound button's rect (809,36 108x65), still shows sound off here.
    Harness.setStatic(typeof(MenuBehaviour), "menu", null);
    Harness.setStatic(typeof(GeneralInfo), "prepared", false);
    var second = runHost(toWorldsAndTopMenu + "key Escape\nkey Escape\nkey Escape\nclick 711 504\nkey Space\n");
    Assert.Contains("  DrawTexture [buttons/btn_sound_off] at (809,36 108x65)\n", second);
    Assert.Contains("  Label Do you really want to quit? at (192,144 896x288)\n", second);
    Assert.True(Engine.quitRequested);
    Assert.Equal(10, second.Split("screen: ").Length - 1);
    Assert.StartsWith("QuitConfirm", second.Substring(second.LastIndexOf("screen: ") + 8));

    Harness.fresh();
    Environment.SetEnvironmentVariable("GAME_DEVICE", "phone");
    string phone;
    try { phone = runHost("wait 6.5\ntouch 640 400\nwait 0.5\ntouch 640 313\ntouch 1187 72\ntouch 1079 68\ntouch 575 500\ntouch 510 500\ntouch 1187 72\n"); }
    finally { Environment.SetEnvironmentVariable("GAME_DEVICE", null); }
    Assert.Contains("  Label Touch the screen\\nto PLAY! at (0,576 1280x14)\n", phone);
    var paid = phone.Substring(phone.LastIndexOf("screen: FreeCoinsPopup"));
    Assert.DoesNotContain("btn_free_zetium_twitter", paid);
    Assert.Contains("  OpenURL: " + Data.Links.TWITTER + "\nscreen: WorldSelection", paid);
    Assert.Contains("  Label 250 at (111,43 230x58)\n", paid);
  }
}

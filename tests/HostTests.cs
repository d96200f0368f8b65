using System;
using System.IO;
using System.Reflection;
using Menu;
using UnityEngine.StandIn;
using Xunit;

public class HostTests {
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

  const string toWorldsAndTopMenu = "wait 6.1\nkey Space\nwait 0.5\nclick 640 313\nclick 1187 72\n";

  [Fact]
  public void hostPlaysASessionFromStandardInputAndKeepsProgress() {
    Harness.fresh();
    var first = runHost(toWorldsAndTopMenu + "click 863 68\n");
    Assert.StartsWith("screen: SplashScreen\n  DrawTexture", first);
    Assert.Contains("screen: WorldSelection\n  DrawTexture [buttons/btn_less] at (1133,36 108x72)\n", first);

    Harness.setStatic(typeof(MenuBehaviour), "menu", null);
    Harness.setStatic(typeof(GeneralInfo), "prepared", false);
    var second = runHost(toWorldsAndTopMenu + "key Escape\nkey Escape\nkey Escape\nclick 711 504\nkey Space\n");
    Assert.Contains("  DrawTexture [buttons/btn_sound_off] at (809,36 108x65)\n", second);
    Assert.Contains("  Label Do you really want to quit? at (192,144 896x288)\n", second);
    Assert.True(Engine.quitRequested);
    Assert.Equal(10, second.Split("screen: ").Length - 1);
    Assert.StartsWith("QuitConfirm", second.Substring(second.LastIndexOf("screen: ") + 8));
  }
}

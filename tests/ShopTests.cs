/*
 * Covers the orbot shop reached from world selection: openShop navigates there and returns the
 * skinDetails object that shows the chosen robot on its platform. press clicks the center of the
 * last drawn button with a given label and runs two frames, tap clicks by name and runs one, and
 * button tells whether a label was drawn.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

public class ShopTests {
  static string screen => Harness.screen.GetType().Name;

  static skinDetails openShop() {
    Harness.fresh();
    Harness.startMenu();
    Harness.wait(8);
    Harness.key(KeyCode.Space); Harness.wait(2);
    Harness.click("btn_singleplayer"); Harness.wait(1);
    Harness.click("btn_orbots"); Harness.wait(3);
    Assert.Equal("OrbotSkins", screen);
    return spinner;
  }

  /// <summary>
  /// Null once no skinDetails exists, as after leaving the shop.
  /// </summary>
  static skinDetails spinner => (skinDetails)Object.FindObjectsOfType(typeof(skinDetails)).FirstOrDefault();

  static void press(string text) {
    var b = Engine.drawn.Last(d => d.kind == "Button" && d.text == text);
    Engine.click(b.rect.center.x, b.rect.center.y);
    Harness.frames(2);
  }

  static void tap(string what) { Harness.click(what); Harness.frames(); }

  static bool button(string text) => Engine.drawn.Any(d => d.kind == "Button" && d.text == text);

  [Fact]
  public void buysARobotAndASkinThenUsesTheSkin() {
    openShop();
    Assert.Equal("robot_no1(Clone)", spinner.robot.name);
    Assert.Same(spinner.platform.transform, spinner.robot.transform.parent);

    press("Bigbo");
    Assert.Equal("robot_no2(Clone)", spinner.robot.name);
    Assert.True(Harness.drew("5000 to unlock") && Harness.drew("btn_unlock"));
    // While robot 2 is locked, its skin buttons are not drawn.
    Assert.False(button("5"));
    tap("btn_unlock");
    Assert.Equal("NotEnoughCoinsPopup", screen);
    // With 0 coins the popup asks for the full 5000.
    Assert.True(Harness.drew("You need 5000 more coins to unlock this orbot"));
    Harness.key(KeyCode.Escape);
    Assert.Equal("OrbotSkins", screen);

    GeneralInfo.totalCoins = 5200;
    // With 5200 coins the unlock costs 5000 and leaves 200.
    press("Bigbo");
    tap("btn_unlock");
    Assert.Equal(200, GeneralInfo.totalCoins);
    Assert.False(GeneralInfo.robotLocked(2));

    press("5");
    Assert.True(Harness.drew("1500 to unlock"));
    GeneralInfo.totalCoins = 1500;
    tap("btn_unlock");
    Assert.Equal(0, GeneralInfo.totalCoins);
    Assert.False(GeneralInfo.skinLocked(2, 5));
    // Buying skin 5 makes it active for robot 2 and sets the matching material on the robot shown.
    Assert.Equal("BallMats/robotNr2SciFi5", spinner.robot.GetComponent<robotRenderer>().rendererGameObject.renderer.sharedMaterial.name);
    Assert.Equal(5, GeneralInfo.activeBall[2]);

    press("Orbo");
    tap("btn_use");
    // Using Orbo sets robot 1 and, after 3 s, leaves the shop, which removes the spinner.
    Assert.Equal(1, GeneralInfo.currentRobot);
    Harness.wait(3);
    Assert.Equal("WorldSelection", screen);
    Assert.Null(spinner);
  }

  [Fact]
  public void upgradesTabHidesTheSelector() {
    var picker = openShop();
    Assert.True(button("Bigbo"));
    tap("Upgrades");
    Assert.Equal("OrbotUpgrades", screen);
    // The upgrades tab hides the robot and skin buttons but keeps the spinner object.
    Assert.False(button("Bigbo") || button("5"));
    Assert.True(picker);
    tap("Orbots");
    Assert.Equal("OrbotSkins", screen);
    Assert.True(button("Bigbo"));
  }
}

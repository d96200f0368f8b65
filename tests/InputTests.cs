/*
 * Checks how Controls splits the keyboard, the touch screen and the split-screen viewports among
 * one to four players, how AnalogValue values combine, and that a generic joystick drives menu
 * selection. steer holds the given keys and reads both directions for every player as "L-", "-R"
 * or "--". It then releases the keys and runs one frame before returning.
 */
using System;
using System.Linq;
using Configuration;
using InControl;
using Menu;
using Menu.Screens;
using UnityEngine;
using UnityEngine.StandIn;
using Utils;
using Xunit;

public class InputTests {
  static string steer(int players, params KeyCode[] keys) {
    foreach (var k in keys) Engine.holdKey(k, true);
    var r = string.Join(" ", Enumerable.Range(0, players).Select(p =>
      (Controls.moveLeft(p, players) ? "L" : "-") + (Controls.moveRight(p, players) ? "R" : "-")));
    foreach (var k in keys) Engine.holdKey(k, false);
    Harness.frames();
    return r;
  }

  static string steerTouch(int players, float x, float y = 300) {
    Engine.touches.Add(new Touch { position = new Vector2(x, y), phase = TouchPhase.Began });
    var r = steer(players);
    Engine.touches.Clear();
    return r;
  }

  [Fact]
  public void keyboardAndTouchScreenAreSplitAmongPlayers() {
    Harness.fresh();
    // Keys belong to players by count. With two players, A is player 0's and the arrows are player
    // 1's. With four, A, U, Comma and the arrows belong to players 0 to 3, while B and M belong to
    // no one.
    Assert.Equal("L-", steer(1, KeyCode.A));
    Assert.Equal("-R", steer(1, KeyCode.RightArrow));
    Assert.Equal("L- -R", steer(2, KeyCode.A, KeyCode.RightArrow));
    Assert.Equal("-- L-", steer(2, KeyCode.LeftArrow));
    Assert.Equal("-R L- L-", steer(3, KeyCode.D, KeyCode.B, KeyCode.LeftArrow));
    Assert.Equal("L- -R L- -R", steer(4, KeyCode.A, KeyCode.U, KeyCode.Comma, KeyCode.RightArrow));
    Assert.Equal("-- -- -- --", steer(4, KeyCode.B, KeyCode.M));
    // The player index must be below the player count.
    Assert.Throws<ArgumentException>(() => Controls.moveLeft(2, 2));

    // Touches split the 1280-wide screen into one column per player, and each column has a left
    // half and a right half. 500 is in the right half of player 0's 0–640 column, 700 in the left
    // half of player 1's column, and 1200 in the right half of player 2's 853–1280 column.
    Assert.Equal("-R", steerTouch(1, 1000));
    Assert.Equal("L-", steerTouch(1, 100));
    Assert.Equal("-R --", steerTouch(2, 500));
    Assert.Equal("-- L-", steerTouch(2, 700));
    Assert.Equal("-- -- -R", steerTouch(3, 1200));
    Assert.Equal("L- -- -- --", steerTouch(4, 100, 600));
  }

  [Fact]
  public void splitScreenRectsAndFirstPositiveAnalogValueWins() {
    Harness.fresh();
    Assert.Equal(new Rect(0, 0, 1, 1), Controls.playerRect(0, 1));
    Assert.Equal(new Rect(0.5f, 0, 0.5f, 1), Controls.playerRect(1, 2));
    Assert.Equal(new Rect(2 / 3f, 0, 1 / 3f, 1), Controls.playerRect(2, 3));
    Assert.Equal(new[] { new Rect(0, 0, 0.5f, 0.5f), new Rect(0.5f, 0, 0.5f, 0.5f), new Rect(0, 0.5f, 0.5f, 0.5f), new Rect(0.5f, 0.5f, 0.5f, 0.5f) },
      Enumerable.Range(0, 4).Select(p => Controls.playerRect(p, 4)));
    // The flip flag swaps the rows of the 2x2 grid. Screen rects scale by 1280x720, so player 3 of
    // 4 gets 640,360,640,360.
    Assert.Equal(new Rect(0, 0.5f, 0.5f, 0.5f), Controls.playerRect(0, 4, true));
    Assert.Equal(new Rect(0.5f, 0, 0.5f, 0.5f), Controls.playerRect(3, 4, true));
    Assert.Equal(new Rect(640, 360, 640, 360), Controls.playerScreenRect(3, 4));
    Assert.Throws<ArgumentException>(() => Controls.playerRect(0, 5));

    // | keeps the first positive value: -0.5 | 0.3 gives 0.3 and 0.7 | 0.3 gives 0.7. A true value
    // counts as 1.
    Assert.Equal(0.3f, new Controls.AnalogValue(-0.5f) | new Controls.AnalogValue(0.3f));
    Assert.Equal(0.7f, new Controls.AnalogValue(0.7f) | new Controls.AnalogValue(0.3f));
    Assert.Equal(1f, Controls.AnalogValue.zero | new Controls.AnalogValue(true));
    Assert.False(new Controls.AnalogValue(-1f) | new Controls.AnalogValue(false));
  }

  [Fact]
  public void aGenericJoystickMovesTheMenuSelectionWithItsStickAndPicksWithA() {
    Harness.fresh();
    Harness.startMenu();
    MenuBehaviour.menu.screen = new SelectPlayerNum(Harness.screen);
    var pad = new UnityInputDevice(new GenericJoystickProfile(), 1);
    InputManager.attachDevice(pad);
    try {
      Harness.wait(0.5f);
      Assert.True(Harness.drew("btn_multiplayer_2p_highlighted"));
      // A stick value of 0.9 is reported as it is. Back at 0.1 it reads 0, and by then the
      // highlight has moved from 2p to 3p.
      Engine.setAxis("joystick 1 analog 0", 0.9f);
      Harness.frames(2);
      Assert.Equal(0.9f, Controls.moveRight(0, 1));
      Assert.Equal(0f, Controls.moveLeft(0, 1));
      Engine.setAxis("joystick 1 analog 0", 0.1f);
      Harness.frames(2);
      Assert.Equal(0f, Controls.moveRight(0, 1));
      Assert.True(Harness.drew("btn_multiplayer_3p_highlighted"));
      Engine.holdKey(KeyCode.JoystickButton2, true);
      Harness.frames(2);
      Assert.IsType<WorldSelection>(Harness.screen);
    } finally { InputManager.detachDevice(pad); }
  }
}

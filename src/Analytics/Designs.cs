/*
 * Fans each design event out to several IDesign backends behind one IDesign, so callers reach it
 * once, through Analytics.instance.get.design, whatever the number of backends. Each method wraps
 * its arguments in a lambda and hands it to each, which calls it on the backends in the order the
 * constructor received them; instance gives GameAnalytics first, then Google. Nothing but the
 * backend array is kept, and no event is held back or filtered.
 */
using System;
using Analytics.Data;
using Data;
using Menu;
using UnityEngine;

namespace Analytics {
  /// <summary>
  /// Hands every design event to each backend in turn.
  /// </summary>
  class Designs : IDesign {
    /// <summary>
    /// Set once in the constructor and only read afterwards.
    /// </summary>
    readonly IDesign[] backends;

    /// <summary>
    /// The array reference is stored as passed; with no backends, every event does nothing.
    /// </summary>
    public Designs(params IDesign[] backends) { this.backends = backends; }

    /// <summary>
    /// Calls send once per backend in array order; nothing here catches an exception, so one thrown
    /// by a backend leaves the later backends without that event.
    /// </summary>
    void each(Action<IDesign> send) { foreach (var d in backends) send(d); }

    public void gameLaunched() { each(d => d.gameLaunched()); }
    public void gameLaunchedFirstTime() { each(d => d.gameLaunchedFirstTime()); }
    public void screenEntered(ScreenBase screen) { each(d => d.screenEntered(screen)); }
    public void buyClicked(string type, int amount) { each(d => d.buyClicked(type, amount)); }
    public void buySuccess(string type, int amount) { each(d => d.buySuccess(type, amount)); }
    public void buyFailure(string type, int amount) { each(d => d.buyFailure(type, amount)); }
    public void musicChanged(bool enabled) { each(d => d.musicChanged(enabled)); }
    public void soundChanged(bool enabled) { each(d => d.soundChanged(enabled)); }
    public void creditsMelvifenLinkClicked() { each(d => d.creditsMelvifenLinkClicked()); }
    public void creditsLORVARELLinkClicked() { each(d => d.creditsLORVARELLinkClicked()); }
    public void creditsFacebookLinkClicked() { each(d => d.creditsFacebookLinkClicked()); }
    public void creditsTwitterLinkClicked() { each(d => d.creditsTwitterLinkClicked()); }
    public void freeZetiumTwitterLinkClicked() { each(d => d.freeZetiumTwitterLinkClicked()); }
    public void freeZetiumGooglePlusLinkClicked() { each(d => d.freeZetiumGooglePlusLinkClicked()); }
    public void freeZetiumFacebookLinkClicked() { each(d => d.freeZetiumFacebookLinkClicked()); }
    public void unlockLevelClicked(int world, int level) { each(d => d.unlockLevelClicked(world, level)); }
    public void unlockLevelSuccess(int world, int level) { each(d => d.unlockLevelSuccess(world, level)); }
    public void unlockLevelCancel(int world, int level) { each(d => d.unlockLevelCancel(world, level)); }
    public void unlockLevelBuyZetiumPopup(int world, int level) { each(d => d.unlockLevelBuyZetiumPopup(world, level)); }
    public void unlockRobotSuccess(int robot) { each(d => d.unlockRobotSuccess(robot)); }
    public void unlockRobotBuyZetiumPopup(int robot, int neededZetium) { each(d => d.unlockRobotBuyZetiumPopup(robot, neededZetium)); }
    public void unlockSkinSuccess(int robot, int skin) { each(d => d.unlockSkinSuccess(robot, skin)); }
    public void unlockSkinBuyCoinsPopup(int robot, int skin, int neededCoins) { each(d => d.unlockSkinBuyCoinsPopup(robot, skin, neededCoins)); }
    public void robotUsed(int robot, int skin) { each(d => d.robotUsed(robot, skin)); }
    public void levelOpenedFirstTime(GameMode gm) { each(d => d.levelOpenedFirstTime(gm)); }
    public void levelStarted(GameMode gm, Utils.Controls.Kind controls, int robot, int skin) { each(d => d.levelStarted(gm, controls, robot, skin)); }
    /// <summary>
    /// Every backend receives the same Level instance, so all of them see the same LevelState
    /// snapshot taken when it was built.
    /// </summary>
    public void levelDied(Level levelData, Vector3 position, bool fell) { each(d => d.levelDied(levelData, position, fell)); }
    public void levelFinished(Level levelData, int stars) { each(d => d.levelFinished(levelData, stars)); }
    public void levelStarUnlocked(Level levelData, int stars) { each(d => d.levelStarUnlocked(levelData, stars)); }
    public void levelRetryClicked(Level levelData) { each(d => d.levelRetryClicked(levelData)); }
    public void levelNextClicked(Level levelData) { each(d => d.levelNextClicked(levelData)); }
  }
}

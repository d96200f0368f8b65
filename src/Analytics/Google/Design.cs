/*
 * Sends game happenings to Google Analytics through a shared Client: launches and screens become
 * app views, and everything else becomes an event. Each event has a category, an action and a
 * label, such as "unlock-robot", "clicked" and "r3", with an optional numeric value. Level events
 * go through levelEvent, which builds fresh custom metrics (coins, score, time) and dimensions
 * (controls, robot, skin) from the Level. It then lets the caller add to them, sends one event and
 * returns the label. The class keeps only the client it is given, so calls need no particular
 * order.
 */
using System;
using System.Collections.Generic;
using Analytics.Data;
using Data;
using com.beltelor.GoogleAnalytics;
using Menu;
using UnityEngine;

namespace Analytics.Google {
  class Design : IDesign {
    #region Const

    const string LEVEL = "level";
    const string STARS_UNLOCKED = "stars-unlocked";
    const string STARTED = "started";
    const string CLICKED = "clicked";
    const string SUCCESS = "success";
    const string UNLOCK_ROBOT = "unlock-robot";
    const string UNLOCK_SKIN = "unlock-skin";
    const string UNLOCK_LEVEL = "unlock-level";
    const string POPUP = "popup";
    const string BUY = "buy";
    const string CANCEL = "cancel";
    const string NOT_ENOUGH_ZETIUM = "not-enough-zetium";
    const string NOT_ENOUGH_COINS = "not-enough-coins";
    const string CREDITS = "credits";
    const string FREE_ZETIUM = "free-zetium";
    const string LINK_CLICKED = "link-clicked";
    const string OPTIONS = "options";
    const string ENABLED = "enabled";
    const string DISABLED = "disabled";
    
    #region Links
    
    const string FACEBOOK = "facebook";
    const string TWITTER = "twitter";
    const string GOOGLE_PLUS = "google-plus";

    #endregion

    #endregion

    /// <summary>
    /// Injected client; every event from this class is sent through it, and nothing else is stored.
    /// </summary>
    readonly global::com.beltelor.GoogleAnalytics.Client client;

    public Design(global::com.beltelor.GoogleAnalytics.Client client) {
      this.client = client;
    }

    public void gameLaunched() { client.AppView("game-launched"); }

    public void gameLaunchedFirstTime() { client.AppView("game-launched-first-time"); }

    /// <summary>
    /// The screen's ToString becomes the app view name; a null screen throws NullReferenceException
    /// here because ToString is called directly.
    /// </summary>
    public void screenEntered(ScreenBase screen) { client.AppView(screen.ToString()); }

    /// <summary>
    /// Option toggles become category "options" with action "music" or "sound" and the label
    /// enabled or disabled.
    /// </summary>
    public void musicChanged(bool enabled) {
      client.Event(OPTIONS, "music", enabled ? ENABLED : DISABLED);
    }

    public void soundChanged(bool enabled) {
      client.Event(OPTIONS, "sound", enabled ? ENABLED : DISABLED);
    }

    public void creditsMelvifenLinkClicked() {
      client.Event(CREDITS, LINK_CLICKED, "melvifen");
    }

    public void creditsLORVARELLinkClicked() {
      client.Event(CREDITS, LINK_CLICKED, "lorvarel");
    }

    public void creditsFacebookLinkClicked() {
      client.Event(CREDITS, LINK_CLICKED, FACEBOOK);
    }

    public void creditsTwitterLinkClicked() {
      client.Event(CREDITS, LINK_CLICKED, TWITTER);
    }

    public void creditsGooglePlusLinkClicked() {
      client.Event(CREDITS, LINK_CLICKED, GOOGLE_PLUS);
    }

    public void freeZetiumTwitterLinkClicked() {
      client.Event(FREE_ZETIUM, LINK_CLICKED, TWITTER);
    }

    public void freeZetiumGooglePlusLinkClicked() {
      client.Event(FREE_ZETIUM, LINK_CLICKED, GOOGLE_PLUS);
    }

    public void freeZetiumFacebookLinkClicked() {
      client.Event(FREE_ZETIUM, LINK_CLICKED, FACEBOOK);
    }

    /// <summary>
    /// Level unlock events keep the world and level in the label through Data.Utils.levelStr, so
    /// per-level counts of clicked, success and cancel share one category.
    /// </summary>
    public void unlockLevelClicked(int world, int level) {
      client.Event(UNLOCK_LEVEL, CLICKED, Data.Utils.levelStr(world, level));
    }

    public void unlockLevelSuccess(int world, int level) {
      client.Event(UNLOCK_LEVEL, SUCCESS, Data.Utils.levelStr(world, level));
    }

    public void unlockLevelCancel(int world, int level) {
      client.Event(UNLOCK_LEVEL, CANCEL, Data.Utils.levelStr(world, level));
    }

    public void unlockLevelBuyZetiumPopup(int world, int level) {
      client.Event(UNLOCK_LEVEL, "buy-zetium-popup", Data.Utils.levelStr(world, level));
    }

    public void unlockRobotClicked(int robot) {
      client.Event(UNLOCK_ROBOT, CLICKED, robotLabel(robot));
    }

    public void unlockRobotSuccess(int robot) {
      client.Event(UNLOCK_ROBOT, SUCCESS, robotLabel(robot));
    }

    /// <summary>
    /// neededZetium goes in the event value, so the shortfall can be summed while the label still
    /// names the robot.
    /// </summary>
    public void unlockRobotBuyZetiumPopup(int robot, int neededZetium) {
      client.Event(UNLOCK_ROBOT, "buy-zetium-popup", robotLabel(robot), neededZetium);
    }

    public void unlockSkinClicked(int robot, int skin) {
      client.Event(UNLOCK_SKIN, CLICKED, robotLabel(robot, skin));
    }

    public void unlockSkinSuccess(int robot, int skin) {
      client.Event(UNLOCK_SKIN, SUCCESS, robotLabel(robot, skin));
    }

    public void unlockSkinBuyCoinsPopup(int robot, int skin, int neededCoins) {
      client.Event(UNLOCK_SKIN, "buy-coins-popup", robotLabel(robot, skin), neededCoins);
    }

    public void robotUsed(int robot, int skin) {
      client.Event(null, "robot-used", robotLabel(robot, skin));
    }

    /// <summary>
    /// Labels read "r3" for robot 3 and "r3-s1" for robot 3 with skin 1, which keeps robot and skin
    /// readable in one label.
    /// </summary>
    string robotLabel(int robot) { return string.Format("r{0}", robot); }

    string robotLabel(int robot, int skin) { return string.Format("r{0}-s{1}", robot, skin); }

    /// <summary>
    /// Popup events put the currency name in the label and the needed amount in the value, so buy
    /// and cancel share the category "popup".
    /// </summary>
    public void notEnoughZetiumBuyClicked(int neededZetium) {
      client.Event(POPUP, BUY, NOT_ENOUGH_ZETIUM, value: neededZetium);
    }

    public void notEnoughZetiumCancelClicked(int neededZetium) {
      client.Event(POPUP, CANCEL, NOT_ENOUGH_ZETIUM, value: neededZetium);
    }

    public void notEnoughCoinsBuyClicked(int neededCoins) {
      client.Event(POPUP, BUY, NOT_ENOUGH_COINS, value: neededCoins);
    }

    public void notEnoughCoinsCancelClicked(int neededCoins) {
      client.Event(POPUP, CANCEL, NOT_ENOUGH_COINS, value: neededCoins);
    }

    public void levelOpenedFirstTime(GameMode gm) { }

    public void buyClicked(string type, int amount) {
      client.Event(BUY, CLICKED, type, amount);
    }

    public void buySuccess(string type, int amount) {
      client.Event(BUY, SUCCESS, type, amount);
    }

    public void buyFailure(string type, int amount) { client.Event(BUY, "failure", type, amount); }

    /// <summary>
    /// No Level exists yet here, so the controls, robot and skin dimensions are built from the
    /// arguments and no metrics are sent.
    /// </summary>
    public void levelStarted(GameMode gm, Utils.Controls.Kind controls, int robot, int skin) {
      string label = Data.Utils.levelStr(gm);
      client.Event(LEVEL, STARTED, label, dimensions: new Dictionary<IDimension, string> {
        { Dimension.controls, controls.ToString() },
        { Dimension.robot, robot.ToString() },
        { Dimension.skin, skin.ToString() }
      });
    }

    public void levelDied(Level levelData, Vector3 position, bool fell) {
      levelEvent("died", levelData, dimensions: dimensions => {
        dimensions.Add(Dimension.death, fell ? "fell" : "crashed");
      });
    }

    /// <summary>
    /// Adds the star count as an extra metric next to the default coins, score and time.
    /// </summary>
    public void levelFinished(Level levelData, int stars) {
      levelEvent("finished", levelData, metrics: metrics => {
        metrics.Add(Metric.stars, (uint) stars);
      });
    }

    /// <summary>
    /// Sends two events. levelEvent first reports stars-unlocked with the plain level label,
    /// metrics and dimensions. A second event then reuses that label with the count appended, e.g.
    /// "&lt;levelStr&gt;:3 stars", and carries metrics only.
    /// </summary>
    public void levelStarUnlocked(Level levelData, int stars) {
      string label = levelEvent(STARS_UNLOCKED, levelData);
      client.Event(LEVEL, STARS_UNLOCKED, string.Format("{0}:{1} stars", label, stars), metrics: levelMetrics(levelData));
    }

    public void levelRetryClicked(Level levelData) { levelEvent("retry", levelData); }

    public void levelNextClicked(Level levelData) { levelEvent("next", levelData); }

    /// <summary>
    /// The callbacks receive the freshly built dictionaries and may add entries before sending.
    /// Adding a key that is already present, such as Metric.coins, makes Dictionary.Add throw
    /// ArgumentException.
    /// </summary>
    string levelEvent(string action, Level data, Action<IDictionary<IMetric, uint>> metrics = null, Action<IDictionary<IDimension, string>> dimensions = null) {
      string label = data.levelStr();
      var _metrics = levelMetrics(data);
      if (metrics != null) metrics(_metrics);

      var _dimensions = levelDimensions(data);
      if (dimensions != null) dimensions(_dimensions);

      client.Event(LEVEL, action, label, metrics: _metrics, dimensions: _dimensions);
      return label;
    }

    /// <summary>
    /// Convert.ToUInt32 throws OverflowException for values outside the uint range, so a negative
    /// coins, score or time reading stops the event; time is read from timeS.
    /// </summary>
    IDictionary<IMetric, uint> levelMetrics(Level data) {
      return new Dictionary<IMetric, uint> {
        { Metric.coins, Convert.ToUInt32(data.coins) },
        { Metric.score, Convert.ToUInt32(data.score) },
        { Metric.time, Convert.ToUInt32(data.timeS) }
      };
    }

    /// <summary>
    /// Controls, robot and skin are taken from the Level and stored as their ToString text.
    /// </summary>
    IDictionary<IDimension, string> levelDimensions(Level data) {
      return new Dictionary<IDimension, string> {
        { Dimension.controls, data.controls.ToString() },
        { Dimension.robot, data.robot.ToString() },
        { Dimension.skin, data.skin.ToString() }
      };
    }

    /// <summary>
    /// Strength goes into the integer value scaled by 1000 and rounded, so 0.4567 becomes 457; the
    /// label looks like "&lt;levelStr&gt;-robot2".
    /// </summary>
    public void levelUsedAbility(Level data, int robot, float strength, Vector3 position) {
      string label = data.levelStr();
      client.Event(LEVEL, "ability", label + "-robot" + robot, Mathf.RoundToInt(strength*1000));
    }
  }
}

/*
 * Turns game happenings into GameAnalytics design events, each named as a colon-separated path
 * such as "buy:coins:clicked" and sent through GA.API.Design.NewEvent. Public methods pick a fixed
 * action word and hand it to a small private builder that assembles the path, so related calls
 * share one name prefix and group together. Some events carry a numeric value, such as a bought
 * amount, needed currency, score, time, coins or ability strength. The death and ability events
 * also carry a world position. The class holds no state, so calls may come in any order.
 */
using Analytics.Data;
using Data;
using Menu;
using UnityEngine;

namespace Analytics.GameAnalytics {
  class Design : IDesign {
    #region Const
    
    /// <summary>
    /// Action words that become the last path segment; the same word is reused across buy, unlock
    /// and popup events so their outcomes line up.
    /// </summary>
    private const string BUY_ZETIUM_POPUP = "buy-zetium-popup";
    private const string CLICKED = "clicked";
    private const string SUCCESS = "success";
    private const string CANCEL = "cancel";
    private const string ZETIUM = "zetium";
    private const string COINS = "coins";
    private const string BOUGHT = "bought";
    private const string CANCELLED = "cancelled";
    private const string SCORE = "score";
    private const string TIME = "time";
    private const string LEVEL = "level";
    private const string ENABLED = "enabled";
    private const string DISABLED = "disabled";
    
    #region Links
    
    private const string FACEBOOK = "facebook";
    private const string TWITTER = "twitter";
    private const string GOOGLE_PLUS = "google-plus";

    #endregion
    
    #endregion
    
    public void gameLaunched() { gameLaunchedEvent("non-unique"); }

    public void gameLaunchedFirstTime() { gameLaunchedEvent("unique"); }

    /// <summary>
    /// gameLaunchedFirstTime passes "unique" and gameLaunched passes "non-unique", giving
    /// "game:launched:unique" or "game:launched:non-unique".
    /// </summary>
    private void gameLaunchedEvent(string name) {
      GA.API.Design.NewEvent("game:launched:" + name);
    }

    /// <summary>
    /// The screen is turned into text by string concatenation, so its ToString decides the last
    /// segment; a null screen yields "screen:entered:" with an empty tail.
    /// </summary>
    public void screenEntered(ScreenBase screen) {
      GA.API.Design.NewEvent("screen:entered:" + screen);
    }

    public void buyClicked(string type, int amount) { buyEvent(type, CLICKED, amount); }

    public void buySuccess(string type, int amount) { buyEvent(type, SUCCESS, amount); }

    public void buyFailure(string type, int amount) { buyEvent(type, "failure", amount); }

    /// <summary>
    /// For type "coins" and action "success" this sends "buy:coins:success" with amount as the
    /// event value, so clicked, success and failure share one prefix.
    /// </summary>
    private void buyEvent(string type, string action, int amount) {
      GA.API.Design.NewEvent(string.Format("buy:{0}:{1}", type, action), amount);
    }

    /// <summary>
    /// Gives "music:enabled" or "music:disabled"; soundChanged below follows the same pattern.
    /// </summary>
    public void musicChanged(bool enabled) {
      GA.API.Design.NewEvent("music:" + (enabled ? ENABLED : DISABLED));
    }

    public void soundChanged(bool enabled) {
      GA.API.Design.NewEvent("sound:" + (enabled ? ENABLED : DISABLED));
    }

    public void creditsMelvifenLinkClicked() { creditsLinkClicked("melvifen"); }

    public void creditsLORVARELLinkClicked() { creditsLinkClicked("lorvarel"); }

    public void creditsFacebookLinkClicked() { creditsLinkClicked(FACEBOOK); }

    public void creditsTwitterLinkClicked() { creditsLinkClicked(TWITTER); }

    public void creditsGooglePlusLinkClicked() { creditsLinkClicked(GOOGLE_PLUS); }

    /// <summary>
    /// Credits links and free-zetium links reuse the same facebook, twitter and google-plus
    /// segments and differ only in the "link:credits:" or "link:free-zetium:" prefix.
    /// </summary>
    private void creditsLinkClicked(string name) {
      GA.API.Design.NewEvent("link:credits:" + name);
    }

    public void freeZetiumTwitterLinkClicked() { freeZetiumLinkClicked(TWITTER); }

    public void freeZetiumGooglePlusLinkClicked() { freeZetiumLinkClicked(GOOGLE_PLUS); }

    public void freeZetiumFacebookLinkClicked() { freeZetiumLinkClicked(FACEBOOK); }

    private void freeZetiumLinkClicked(string name) {
      GA.API.Design.NewEvent("link:free-zetium:" + name);
    }

    public void unlockLevelClicked(int world, int level) {
      unlockLevelEvent(world, level, CLICKED);
    }

    public void unlockLevelSuccess(int world, int level) {
      unlockLevelEvent(world, level, SUCCESS);
    }

    public void unlockLevelCancel(int world, int level) {
      unlockLevelEvent(world, level, CANCEL);
    }

    public void unlockLevelBuyZetiumPopup(int world, int level) {
      unlockLevelEvent(world, level, BUY_ZETIUM_POPUP);
    }

    /// <summary>
    /// Data.Utils.levelStr renders the world and level pair, so names read
    /// "level:unlock:&lt;levelStr&gt;:clicked" and so on; no value is attached.
    /// </summary>
    private void unlockLevelEvent(int world, int level, string name) {
      GA.API.Design.NewEvent("level:unlock:" + Data.Utils.levelStr(world, level) + ":" + name);
    }

    public void unlockRobotClicked(int robot) {
      unlockRobotEvent(robot, CLICKED);
    }

    public void unlockRobotSuccess(int robot) {
      unlockRobotEvent(robot, SUCCESS);
    }

    /// <summary>
    /// Unlike the other robot events, this one attaches neededZetium as the event value while using
    /// the same name builder.
    /// </summary>
    public void unlockRobotBuyZetiumPopup(int robot, int neededZetium) {
      GA.API.Design.NewEvent(unlockRobotEventName(robot, BUY_ZETIUM_POPUP), neededZetium);
    }

    /// <summary>
    /// For robot 3 and "success" this returns "unlock-robot:3:success".
    /// </summary>
    string unlockRobotEventName(int robot, string name) {
      return "unlock-robot:" + robot + ":" + name;
    }

    void unlockRobotEvent(int robot, string name) {
      GA.API.Design.NewEvent(unlockRobotEventName(robot, name));
    }

    public void unlockSkinClicked(int robot, int skin) {
      unlockSkinEvent(robot, skin, CLICKED);
    }

    public void unlockSkinSuccess(int robot, int skin) {
      unlockSkinEvent(robot, skin, SUCCESS);
    }

    public void unlockSkinBuyCoinsPopup(int robot, int skin, int neededCoins) {
      GA.API.Design.NewEvent(unlockSkinEventName(robot, skin, BUY_ZETIUM_POPUP), neededCoins);
    }

    /// <summary>
    /// For robot 2, skin 5 and "clicked" this returns "unlock-skin:2:5:clicked".
    /// </summary>
    string unlockSkinEventName(int robot, int skin, string name) {
      return "unlock-skin:" + robot + ":" + skin + ":" + name;
    }

    void unlockSkinEvent(int robot, int skin, string name) {
      GA.API.Design.NewEvent(unlockSkinEventName(robot, skin, name));
    }

    public void robotUsed(int robot, int skin) {
      GA.API.Design.NewEvent("robot-used:" + robot + ":" + skin);
    }

    public void notEnoughZetiumBuyClicked(int neededZetium) {
      notEnoughPopupEvent(ZETIUM, neededZetium, BOUGHT);
    }

    public void notEnoughZetiumCancelClicked(int neededZetium) {
      notEnoughPopupEvent(ZETIUM, neededZetium, CANCELLED);
    }

    public void notEnoughCoinsBuyClicked(int neededCoins) {
      notEnoughPopupEvent(COINS, neededCoins, BOUGHT);
    }

    public void notEnoughCoinsCancelClicked(int neededCoins) {
      notEnoughPopupEvent(COINS, neededCoins, CANCELLED);
    }

    /// <summary>
    /// Gives for example "not-enough-coins-popup:bought" with the needed amount as the value; the
    /// amount stays out of the name, so all amounts group under one event.
    /// </summary>
    private void notEnoughPopupEvent(string name, int amount, string type) {
      GA.API.Design.NewEvent("not-enough-" + name + "-popup:" + type, amount);
    }

    public void levelOpenedFirstTime(GameMode gm) {
      GA.API.Design.NewEvent(string.Format("level:opened-first-time:{0}", Data.Utils.levelStr(gm)));
    }

    public void levelStarted(GameMode gm, Utils.Controls.Kind controls, int robot, int skin) {
      GA.API.Design.NewEvent(string.Format("level:started:{0}:{1}", Data.Utils.levelStr(gm), controls));
    }

    /// <summary>
    /// The death name ends in fell or crashed, and levelDataEvent then sends score, time and coins
    /// with the death position, e.g. "level:died:&lt;levelStr&gt;:&lt;controls&gt;:fell:score".
    /// </summary>
    public void levelDied(Level levelData, Vector3 position, bool fell) {
      string type = fell ? "fell" : "crashed";
      string name = levelDataName("died", levelData) + ":" + type;
      levelDataEvent(
        name, levelData, position
      );
    }

    /// <summary>
    /// Sends two groups of three events: one under the plain finished name and one with ":stars-N"
    /// appended. Finishes can therefore be counted both overall and per star count; with 3 stars
    /// the second group ends in ":stars-3:score", ":stars-3:time" and ":stars-3:coins".
    /// </summary>
    public void levelFinished(Level levelData, int stars) {
      string name = levelDataName("finished", levelData);
      levelDataEvent(name, levelData);
      levelDataEvent(name + ":stars-" + stars, levelData);
    }

    public void levelStarUnlocked(Level levelData, int stars) {
      levelDataEvent(
        levelDataName("star-unlocked", levelData) + ":" + stars,
        levelData
      );
    }

    public void levelRetryClicked(Level levelData) {
      levelDataEvent(levelDataName("retry", levelData), levelData);
    }

    public void levelNextClicked(Level levelData) {
      levelDataEvent(levelDataName("next", levelData), levelData);
    }

    /// <summary>
    /// Common prefix "level:&lt;name&gt;:&lt;levelStr&gt;:&lt;controls&gt;" for the Level-based
    /// events; the level string comes from the Level itself and controls from its ToString.
    /// </summary>
    private string levelDataName(string name, Level data) {
      return string.Format("{0}:{1}:{2}:{3}", LEVEL, name, data.levelStr(), data.controls);
    }

    /// <summary>
    /// Every call fans out into three events suffixed score, time and coins, each carrying that
    /// number as its value. The position is unwrapped and attached only when given, so levelDied
    /// gets positioned events and the other callers do not.
    /// </summary>
    void levelDataEvent(string name, Level data, Vector3? position = null) {
      if (position == null) {
        GA.API.Design.NewEvent(name + ":" + SCORE, data.score);
        GA.API.Design.NewEvent(name + ":" + TIME, data.time);
        GA.API.Design.NewEvent(name + ":coins", data.coins);
      }
      else {
        Vector3 v = (Vector3) position;
        GA.API.Design.NewEvent(name + ":" + SCORE, data.score, v);
        GA.API.Design.NewEvent(name + ":" + TIME, data.time, v);
        GA.API.Design.NewEvent(name + ":coins", data.coins, v);
      }
    }

    /// <summary>
    /// Appends the robot number after the level prefix, e.g.
    /// "level:ability:&lt;levelStr&gt;:&lt;controls&gt;:2", and sends strength as the value
    /// together with the position.
    /// </summary>
    public void levelUsedAbility(Level data, int robot, float strength, Vector3 position) {
      GA.API.Design.NewEvent(string.Format("{0}:{1}", levelDataName("ability", data), robot), strength, position);
    }
  }
}

/*
 * Lists the design events the game reports, one void method per event, so a sender never waits on
 * an answer. Designs implements it by forwarding each call, so a new event has to be added here,
 * in Designs and in every implementation.
 */
using Analytics.Data;
using Data;
using Menu;
using UnityEngine;

namespace Analytics {
  public interface IDesign {
    void gameLaunched();
    void gameLaunchedFirstTime();
    void screenEntered(ScreenBase screen);
    void buyClicked(string type, int amount);
    void buySuccess(string type, int amount);
    void buyFailure(string type, int amount);
    void musicChanged(bool enabled);
    void soundChanged(bool enabled);
    void creditsMelvifenLinkClicked();
    void creditsLORVARELLinkClicked();
    void creditsFacebookLinkClicked();
    void creditsTwitterLinkClicked();
    void freeZetiumTwitterLinkClicked();
    void freeZetiumGooglePlusLinkClicked();
    void freeZetiumFacebookLinkClicked();
    void unlockLevelClicked(int world, int level);
    void unlockLevelSuccess(int world, int level);
    void unlockLevelCancel(int world, int level);
    void unlockLevelBuyZetiumPopup(int world, int level);
    void unlockRobotSuccess(int robot);
    void unlockRobotBuyZetiumPopup(int robot, int neededZetium);
    void unlockSkinSuccess(int robot, int skin);
    void unlockSkinBuyCoinsPopup(int robot, int skin, int neededCoins);
    void robotUsed(int robot, int skin);
    void levelOpenedFirstTime(GameMode gm);
    /// <summary>
    /// Takes the mode, controls, robot and skin as separate values, while the later level events
    /// take a Level snapshot built from LevelState.
    /// </summary>
    void levelStarted(GameMode gm, Utils.Controls.Kind controls, int robot, int skin);
    void levelDied(Level levelData, Vector3 position, bool fell);
    void levelFinished(Level levelData, int stars);
    void levelStarUnlocked(Level levelData, int stars);
    void levelRetryClicked(Level levelData);
    void levelNextClicked(Level levelData);
  }
}

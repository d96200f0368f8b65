/*
 * Polls every checkInterval seconds via ASync.EveryXSeconds and destroys the game object once the
 * menu's screen is not an InGameScreen.
 */
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using Facebook.MiniJSON;
using Menu;
using UnityEngine;

namespace Utils {
  public static class Exts {
    public static void selfDestructWhenNotInGame(this GameObject go, float checkInterval = .02f) {
      ASync.EveryXSeconds(checkInterval, go, () => {
        if (MenuBehaviour.menu.screen is InGameScreen) return true;
        Object.Destroy(go);
        return false;
      });
    }
  }
}

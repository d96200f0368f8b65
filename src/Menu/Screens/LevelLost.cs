/*
 * Shows the level-failed end screen: a title, a bottom retry button and the common level-end
 * content, with an interstitial ad on entry. Retry runs from the button, the action control or the
 * pause action.
 */
using Assets.Scripts.Menu;
using UnityEngine;
using Utils;
using Object = UnityEngine.Object;
using TLPGame = com.beltelor.TLPGame.TLPGame;
namespace Menu.Screens {
    class LevelLost : LevelEndScreen {
        static TextureDetails btnBottomRetry;
        readonly float loadedTime;

        public LevelLost(ScreenBase previous, Data.GameMode gameMode) : base(previous, gameMode, false) {
            // Real time is used so the text shift keeps moving whatever Time.timeScale is.
            loadedTime = Time.realtimeSinceStartup;
            if (btnBottomRetry == null) loadResources();
        }

        public override void OnEnter() {
            base.OnEnter();
            TLPGame.instance.ads.onSuccess(ads => {
                ads.showInterstitial();
            });
        }

        protected override void pauseAction() {
            doRetry();
        }

        public override void Update() {
            base.Update();
            if (Controls.actionPressed) {
                doRetry();
            }
        }

        public override void OnGUI() {
            base.OnGUI();
            OGUI.DrawOutline(
                new Rect(Screen.width / leftDiv, Screen.height / topDiv - Screen.height / 16, Screen.width / 2.2f, Screen.height / 20),
                "Level failed",
                titleStyle,
                blueish
            );
            if (btnBottomRetry.button()) doRetry();
            
            drawCommonLevelEndStuff((Time.realtimeSinceStartup - loadedTime) * textShiftSpeed);
        }

        void loadResources() {
            float h = Screen.height * (Device.gamepad ? 0.16f : 0.15f);
            float w = h * (Device.gamepad ? 3 : 3);
            // Same size and height as the in-game menu button, but aligned to the right with a
            // margin of 3% of screen height.
            btnBottomRetry = new TextureDetails(
                new Rect(Screen.width - Screen.height * 0.03f - w, Screen.height * 0.83f, w, h),
                Data.Asset.tDevspec("buttons/btn_{0}retry_bottom")
            );
        }
    }
}

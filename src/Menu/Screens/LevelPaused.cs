/*
 * Freezes gameplay on entry by setting Time.timeScale to 0 and pushing a pause event, and undoes
 * both on exit. It reuses the run screen's parent, game mode and game resources, and keeps the run
 * screen itself. The action control or the pause action returns to that same instance. On gamepads
 * a blinking unpause hint is drawn.
 */
using Orbot;
using UnityEngine;
using Utils;
using Object = UnityEngine.Object;
using TLPGame = com.beltelor.TLPGame.TLPGame;
namespace Menu.Screens {
    class LevelPaused : InGameRunningScreen {
        readonly LevelRun runScreen;
        static TextureDetails unpause;

        public LevelPaused(LevelRun runScreen) :
            base(runScreen.previous, runScreen.gameMode, runScreen.gameResources, withBlackBackground: true) {
            // The hint texture exists only on gamepads, and OnGUI checks Device.gamepad before
            // using it.
            if (unpause == null && Device.gamepad) loadResources();

            this.runScreen = runScreen;
        }

        public override void OnEnter() {
            base.OnEnter();
            Time.timeScale = 0;
            LevelState.gamePauseEvent.push(true);
            
            // Show interstitial
            TLPGame.instance.ads.onSuccess(ads => {
                ads.showInterstitial();
            });
        }

        public override void OnExit(ScreenBase newScreen) {
            base.OnExit(newScreen);
            Time.timeScale = 1;
            LevelState.gamePauseEvent.push(false);
        }

        public override void Update() {
            base.Update();
            if (Controls.actionPressed) {
                pauseAction();
            }
        }

        public override void OnGUI() {
            base.OnGUI();
            OGUI.DrawOutline(new Rect(0, 0, Screen.width, Screen.height), "GAME PAUSED", pausedStyle, Color.black);
            // Real time is needed because Time.time stops while timeScale is 0; flooring twice the
            // elapsed seconds shows and hides the hint every half second.
            if (Mathf.FloorToInt(Time.realtimeSinceStartup * 2) % 2 == 0 && Device.gamepad)
                GUI.DrawTexture(unpause.position, unpause.texture);
        }

        protected override void pauseAction() {
            // Returning the kept instance rather than a new one preserves the run's state.
            menu.screen = runScreen;
        }

        void loadResources() {
            if (Device.gamepad) {
                float h = Screen.height * 0.05f;
                float w = h * 324f / 46f;
                unpause = new TextureDetails(
                    new Rect(Screen.width / 2 - w / 2f, Screen.height * 0.87f, w, h),
                    Data.Asset.tDevspec("notes/{0}info_1")
                );
            }
        }
    }
}

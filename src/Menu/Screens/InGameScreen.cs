/*
 * Base for in-game screens. It draws an optional black background, the shared in-game top buttons
 * and a SharedGUI, treats the back key as a quit, and can slide the camera sideways. Text styles
 * are static and are built by the first instance. The InGameCommonGui is also static and is
 * rebuilt on every OnEnter, so after entry it belongs to the screen just entered. Subclasses
 * supply pauseAction and may override the two quit actions, each of which replaces the menu's
 * screen.
 */
using UnityEngine;
using Utils;
using Object = UnityEngine.Object;
using TLPLib = com.beltelor.TLPLib;
using TLPGame = com.beltelor.TLPGame.TLPGame;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using Scripts.Menu;
using Scripts;
using MainMenu = Menu.Screens.MenuSelectScreen;

namespace Menu.Screens {
    public abstract class InGameScreen : ScreenWithParent, SharedGUI.ICameraActions {
        readonly bool withoutMenuButton;
        public readonly Data.GameMode gameMode;

        public static GUIStyle pausedStyle, titleStyle, livesStyle, faintWhiteStyle, centerAlignStyle;
        
        /// <summary>
        /// Shared by all instances and replaced, or set to null, in OnEnter, so after entry it
        /// reflects the screen just entered.
        /// </summary>
        static InGameCommonGui inGameCommonGui;
        static bool resourcesLoaded = false;
        readonly bool hideTopButtons;
        readonly bool withBlackBackground;
        readonly SharedGUI sharedGui;

        protected InGameScreen(ScreenBase previous, Data.GameMode gameMode, bool withoutMenuButton, bool withBlackBackground, bool hideTopButtons) : base(previous) {
            this.gameMode = gameMode;
            this.withoutMenuButton = withoutMenuButton;
            this.hideTopButtons = hideTopButtons;
            this.withBlackBackground = withBlackBackground;

            sharedGui = new SharedGUI(this);

            if (!resourcesLoaded) loadResources();
        }

        public override void OnEnter() {
            base.OnEnter();
            if (!hideTopButtons) {
                // The top menu appears everywhere except on desktop. The menu button gets
                // quitAction unless this screen was built withoutMenuButton, and the pause button
                // always gets pauseAction.
                inGameCommonGui = new InGameCommonGui(this, ((InGameCommonGui.Options.Builder) InGameCommonGui.Options.Builder.apply()
                    .withTopMenu(!Device.isDesktop))
                    .withMenuButton(withoutMenuButton ? null : (System.Action)quitAction)
                    .withPauseButton(pauseAction)
                    .build());
            }
            else {
                inGameCommonGui = null;
            }
        }

        void loadResources() {
            // The flag is set first so the styles are built once for all in-game screens.
            resourcesLoaded = true;

            // One font size is shared by every sized style; it scales with screen width divided by
            // pixel density.
            float fontSize = Screen.width / Device.pixelDensity * 40;
            titleStyle = new GUIStyle(GUI.skin.label) {
                                                          alignment = TextAnchor.MiddleLeft,
                                                          fontSize = (int)fontSize,
                                                          normal = new GUIStyleState() { textColor = Color.white }
                                                      };

            pausedStyle = new GUIStyle(GUI.skin.button) {
                                                            alignment = TextAnchor.MiddleCenter,
                                                            fontSize = (int)fontSize,
                                                            normal = new GUIStyleState() { textColor = new Color(0, 1, 1) },
                                                            richText = true
                                                        };

            livesStyle = new GUIStyle(GUI.skin.label) {
                                                          alignment = TextAnchor.UpperRight,
                                                          fontSize = (int)fontSize,
                                                          normal = new GUIStyleState() { textColor = new Color(0, 0.9f, 0.7f) },
                                                      };

            faintWhiteStyle = new GUIStyle(GUI.skin.label) { normal = new GUIStyleState() { textColor = Color.white } };
            
            centerAlignStyle = new GUIStyle(GUI.skin.label) {
                                                                alignment = TextAnchor.MiddleCenter,
                                                                fontSize = (int)fontSize,
                                                                richText = true
                                                            };
        }

        public override void OnGUI() {
            base.OnGUI();
            if (withBlackBackground) OGUI.BlackBackground();
            // inGameCommonGui is null after entering with hidden top buttons, and because it is
            // static it can belong to another screen until this one's OnEnter runs.
            if (!hideTopButtons && inGameCommonGui != null) inGameCommonGui.OnGUI();
            sharedGui.OnGUI();
        }

        public override void Update() {
            base.Update();
            // withoutMenuButton turns off the back-key quit as well as the menu button.
            if (!withoutMenuButton && Controls.backPressed) quitAction();
            sharedGui.Update();
        }

        protected abstract void pauseAction();
        protected virtual void quitAction() {
            menu.screen = new MainMenu(this);
        }
        protected virtual void quitFromPausedScreenAction() {
            menu.screen = new MainMenu(this);
        }

        protected void transitionToLevelPaused() {
            // Intended for LevelRun screens, because the as-cast yields null for any other type.
            menu.screen = new LevelPaused((ScreenBase) this as LevelRun);
        }
        
        public void moveCamera(ScreenBase.CameraMoveDirection cameraMoveDirection) {
            // The camera moves 10 world units left or right, spread over 0.2 seconds.
            float direction = cameraMoveDirection == ScreenBase.CameraMoveDirection.Left ? -10 : 10;
            menu.StartCoroutine(switchWorld(direction, 0.2f));
        }

        System.Collections.IEnumerator switchWorld(float shift, float duration) {
            // Each frame moves the camera by shift times that frame's share of duration, and
            // Mathf.Min trims the last step so the total is exactly shift. For example, with
            // duration 0.2 and 0.15 s frames, the camera moves 75% and then 25%.
            for (var t = 0f; t < duration; t += Time.deltaTime) {
                Camera.main.transform.position += new Vector3(shift * Mathf.Min(Time.deltaTime, duration - t) / duration, 0, 0);
                yield return null;
            }
        }
    }
}

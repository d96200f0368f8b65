/*
 * Extends the common GUI with two in-game buttons, pause and menu, each drawn only when its Action
 * is supplied through the extended Options. The Options subclass and its Builder add those two
 * Actions to the base settings. Builder.apply starts from a builder with every base feature turned
 * off, and build hands everything to the Options constructor. The button textures are static and
 * are loaded by the first instance.
 */
using System;
using Orbot;
using UnityEngine;
using Utils;

namespace Menu.Screens {
    public class InGameCommonGui : CommonGUI {
        static TextureDetails btnPause;
        static TextureDetails btnMenu;
        readonly Options options;

        public InGameCommonGui(ScreenBase currentScreen, Options options) : base(currentScreen, options) {
            this.options = options;
            if (btnMenu == null) loadResources();
        }

        public override void OnGUI() {
            base.OnGUI();
            // The pause button is skipped on Gamestick; its alt texture, the play icon, is shown
            // whenever the menu's current screen is not a LevelRun.
            if (options.pauseButtonAction != null && !Utils.Device.isGamestick && btnPause.button(!(MenuBehaviour.menu.screen is LevelRun))) {
                options.pauseButtonAction();
            }
            if (options.menuButtonAction != null && btnMenu.button()) {
                options.menuButtonAction();
            }
        }

        void loadResources() {
            float h = Screen.height * (Device.gamepad ? 0.10f : 0.09f);
            // The width keeps each device's image aspect ratio; the pause button sits 0.46 of its
            // width in from the right edge.
            float w = h * (Device.gamepad ? 1.5272727f : 1.6690141f);
            btnPause = new TextureDetails(
                new Rect(Screen.width - w * 1.46f, Screen.height * 0.05f, w, h),
                Data.Asset.tDevspec("buttons/btn_{0}pause"),
                Data.Asset.tDevspec("buttons/btn_{0}play")
            );

            h = Screen.height * (Device.gamepad ? 0.16f : 0.15f);
            w = h * (Device.gamepad ? 3 : 3);
            // The menu button is anchored at the bottom left, with a left margin of 3% of screen
            // height.
            btnMenu = new TextureDetails(
                new Rect(Screen.height * 0.03f, Screen.height * 0.83f, w, h),
                Data.Asset.tDevspec("buttons/btn_{0}menu")
            );
        }

        public new class Options : CommonGUI.Options {
            public readonly Action pauseButtonAction, menuButtonAction;

            public Options(bool showControls, Action onHighScore, Action onAchievements, Action onBack, bool showOrbots, string screenLabel, bool showTopMenu, bool showCoins, Action pauseButtonAction, Action menuButtonAction)
                : base(showControls, onHighScore, onAchievements, onBack, showOrbots, screenLabel, showTopMenu, showCoins) {
                this.pauseButtonAction = pauseButtonAction;
                this.menuButtonAction = menuButtonAction;
            }

            public new class Builder : CommonGUI.Options.Builder {
                Action pauseButtonAction, menuButtonAction;

                protected Builder() { }
                
                public static Options.Builder apply() {
                    // This cast holds only if each base with* call returns the same builder
                    // instance it was called on.
                    return (Options.Builder) new Options.Builder()
                        .withBack(null)
                        .withCoins(false)
                        .withControls(false)
                        .withHighScore(null)
                        .withAchievements(null)
                        .withOrbots(false)
                        .withScreenLabel(null)
                        .withTopMenu(false);
                }
                
                /// <summary>
                /// apply() is typed as Options.Builder, so the hiding build below runs and the
                /// pause and menu Actions are kept.
                /// </summary>
                public static CommonGUI.Options create() {
                    return apply().build();
                }

                public Options.Builder withPauseButton(Action value) {
                    pauseButtonAction = value;
                    return this;
                }

                public Options.Builder withMenuButton(Action value) {
                    menuButtonAction = value;
                    return this;
                }

                /// <summary>
                /// This hides the base build rather than overriding it, so calling build through a
                /// CommonGUI.Options.Builder reference gives base Options without the pause and
                /// menu Actions.
                /// </summary>
                public new Options build() {
                    return new Options(showControls, onHighscore, onAchievements, onBack, showOrbots, screenLabel, showTopMenu, showCoins, pauseButtonAction, menuButtonAction);
                }
            }
        }
    }
}

/*
 * Base class for in-game overlay screens that draws an optional dimmed backdrop, a top bar with
 * retry, pause and menu controls, and live points and time readouts. It also maps the R and P keys
 * and the controller Y and Start buttons to retry and pause. On entering it can hide banner ads,
 * and on leaving for a screen that is not an InGameScreen it can show them again. Layout
 * rectangles, textures and GUI styles are static and shared by every instance. The first
 * constructor loads them once, sized from the screen height at that moment.
 */
using System;
using UnityEngine;
using System.Linq;
using Scripts.Menu;
using Menu.Screens;
using Data;
using com.beltelor.TLPGame;

using Utils;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Functional.Matching;

namespace Menu {
    public abstract class InGameScreen : ScreenWithParent {
        /// <summary>
        /// Shared by all in-game screens; a null btnTopRetry is the only check for whether
        /// loadResources has run yet.
        /// </summary>
        private static TextureDetails btnTopRetry, pointsIndicator, timeIndicator;
        private static Rect pointsRect, timeRect;

        protected static GUIStyle
            pausedStyle,
            titleStyle,
            leftStyle,
            rightStyle,
            centerStyle,
            centerStyleMin;

        private static Texture
            black;

        public readonly GameMode gameMode;
        private readonly bool drawBlackBackground;
        private readonly bool hideTopButtons;
        /// <summary>
        /// Stays null when hideTopButtons is set, so OnGUI and Update must guard with the same flag
        /// before touching it.
        /// </summary>
        private readonly InGameCommonGui commonGui;

        protected InGameScreen(
            ScreenBase previous, GameMode gameMode,
            bool withoutMenuButton = false, bool withBlackBackground = true,
            bool hideTopButtons = false
        ) : base(previous) {
            this.gameMode = gameMode;
            this.hideTopButtons = hideTopButtons;
            this.drawBlackBackground = withBlackBackground;

            Action menuButtonAction = null;
            // When withoutMenuButton is true, menuButtonAction stays null and that null is what
            // the options builder receives.
            if (!withoutMenuButton) menuButtonAction = this.menuButtonAction;

            if (!hideTopButtons) {
                commonGui = new InGameCommonGui(this, InGameCommonGui.Options.Builder.apply(
                    ).withPauseButton(this.pauseAction
                    ).withMenuButton(menuButtonAction
                    ).build());
            }

            // Runs once per process, so layout is never recomputed if the resolution changes after
            // the first screen is built.
            if (btnTopRetry == null) {
                loadResources();
            }
        }

        public override void OnGUI() {
            if (drawBlackBackground) {
                // Loaded lazily on first draw; Unity's implicit bool conversion is false when the
                // reference is null or destroyed.
                if (!black) {
                    black = Resources.Load("black_transparent") as Texture;
                }
                GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), black);
            }

            base.OnGUI();

            if (!hideTopButtons) {
                commonGui.OnGUI();
                // The retry button is drawn and hit-tested in the same call, so it only works
                // while the top bar is shown.
                if (btnTopRetry.button()) {
                    doRetry();
                }
                drawPointsIndicators();
            }
        }

        void drawPointsIndicators() {
            // now update the points and time displays...
            GUI.DrawTexture(pointsIndicator.position, pointsIndicator.texture);
            GUI.DrawTexture(timeIndicator.position, timeIndicator.texture);

            // The time string is truncated by Substring below.
            var seconds = LevelState.levelTime.ToString();
            OGUI.DrawOutline(
                pointsRect, (LevelState.points - LevelState.pointsForTime).ToString(),
                MenuAssets.Instance.lblLargerStyle, Color.black
            );
            OGUI.DrawOutline(
                timeRect,
                seconds.Substring(0, Mathf.Min(LevelState.levelTime >= 10 ? 6 : 5, seconds.Length)),
                MenuAssets.Instance.lblLargerStyle, Color.black
            );
        }

        public override void OnEnter() {
            base.OnEnter();
            whenHideBannersInGameEnabled(ads => ads.hideBanner());
        }

        public override void OnExit(ScreenBase newScreen) {
            base.OnExit(newScreen);
            // Do not show banners if new screen extends from us
            if (!(newScreen is InGameScreen))
                whenHideBannersInGameEnabled(ads => ads.showBanner());
        }

        /// <summary>
        /// act runs only inside both onSuccess callbacks, and only when the configuration flag is
        /// true.
        /// </summary>
        static void whenHideBannersInGameEnabled(Act<TLPAds> act) {
            var game = TLPGame.instance;
            game.configuration.onSuccess(cfg => {
                if (cfg.underlying.getBool("game.hide-in-game-banners")) game.ads.onSuccess(act);
            });
        }

        public override void Update() {
            base.Update();
            if (!hideTopButtons) {
                commonGui.Update();
            }

            // These input checks run every frame even when hideTopButtons is true, so keyboard and
            // controller retry and pause still work without the top bar.
            handleControllerButtons();
            handleDesktopButtons();
        }

        void handleDesktopButtons() {
            if (Input.GetKeyDown(KeyCode.R)) {
                doRetry();
            }

            if (Input.GetKeyDown(KeyCode.P)) {
                pauseAction();
            }
        }

        private void handleControllerButtons() {
            if (Controls.btnY) {
                doRetry();
            }

            if (Controls.btnStart) {
                pauseAction();
            }
        }

        protected abstract void pauseAction();

        protected void doRetry() {
            // The retry is logged to analytics before the screen switches.
            Analytics.instance.get.design.levelRetryClicked(new Analytics.Data.Level(gameMode));
            // For a LevelGameMode, this reloads the same world and level scene and then starts a
            // new LevelStart whose parent is this screen's previous screen.
            menu.screen = Match.match(gameMode).returning<Loading>()
                .when<LevelGameMode>(lgm => new RegularLoading(
                    menu,
                    orbots => new LevelStart(previous, orbots, gameMode, GeneralInfo.controls),
                    new SceneLoadPreset(lgm.players, lgm.world, LevelState.getSceneName(lgm.world, lgm.level))
                )).get();
        }

        public override void goBack() {
            menu.screen = new MenuLoading(menu, previous);

            // Time.timeScale is reset to 1 after the screen change.
            Time.timeScale = 1;
        }

        void loadResources() {
            // d is the retry button height: 10% of screen height on gamepad devices and 9%
            // otherwise. d2 keeps a 443:140 width-to-height ratio. For a 1080-pixel-high screen
            // without a gamepad, d=97.2 and d2≈307.6.
            float d = Screen.height * (Device.gamepad ? 0.1f : 0.09f);
            float d2 = d * 443f / 140f;
            btnTopRetry = new TextureDetails(
                new Rect(Screen.height * (0.06f), Screen.height * 0.05f, d2, d),
                Asset.tDevspec("buttons/btn_{0}retry"),
                null
            );

            pausedStyle = MenuAssets.Instance.getFontStyle(TextAnchor.MiddleCenter);
            int fontSize = Mathf.RoundToInt(Screen.height * 0.09f);
            pausedStyle.fontSize = fontSize;
            // The negative top padding lifts the paused text upward by 45% of the screen height.
            pausedStyle.padding.top = Mathf.RoundToInt(Screen.height * -0.45f);

            titleStyle = MenuAssets.Instance.getFontStyle(TextAnchor.MiddleCenter);
            fontSize = Mathf.RoundToInt(Screen.height * 0.063f);
            titleStyle.fontSize = fontSize;

            titleStyle.normal.textColor = titleStyle.hover.textColor =
                titleStyle.focused.textColor = titleStyle.active.textColor =
                    new Color(0.7f, 0.92f, 1);
            leftStyle = MenuAssets.Instance.getFontStyle(TextAnchor.MiddleLeft);
            rightStyle = MenuAssets.Instance.getFontStyle(TextAnchor.MiddleRight);
            centerStyle = MenuAssets.Instance.getFontStyle(TextAnchor.MiddleCenter);
            centerStyleMin = MenuAssets.Instance.getFontStyle(TextAnchor.MiddleCenter);

            fontSize = Mathf.RoundToInt(Screen.height * 0.045f);

            GUIStyle[] styles = {leftStyle, centerStyle, rightStyle};
            foreach (GUIStyle style in styles)
                style.fontSize = fontSize;

            centerStyleMin.fontSize = Mathf.RoundToInt(fontSize * 0.9f);
            // The indicator icons are squares 5.2% of the screen height. The time row sits at 3.2%
            // of the height, and the points row sits 1.2 icon heights below it.
            d = d2 = Screen.height * 0.052f;
            pointsIndicator = new TextureDetails(
                new Rect(Screen.width / 2 - d2 * 4.9f, Screen.height * (0.032f) + d * 1.2f, d2, d),
                Resources.Load("icon_score") as Texture,
                null
            );
            timeIndicator = new TextureDetails(
                new Rect(Screen.width / 2 - d2 * 4.9f, Screen.height * 0.032f, d2, d),
                Resources.Load("icon_timer") as Texture,
                null
            );
            // The labels start 1.5 icon widths to the right of their icons (4.9 minus 3.4) and are
            // five icons wide.
            timeRect = new Rect(Screen.width / 2 - d2 * 3.4f, Screen.height * (0.032f), d2 * 5, d);
            pointsRect = new Rect(Screen.width / 2 - d2 * 3.4f, Screen.height * (0.032f) + d * 1.2f, d2 * 5, d);
        }

        void menuButtonAction() {
            goBack();
        }
    }
}

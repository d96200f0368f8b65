/*
 * Draws and drives the chrome shared by menu screens: a right-aligned row of top buttons, a title
 * strip, back and orbots buttons, and a coin counter that opens the coin shop. A screen owns one
 * instance and calls Update each frame for controller input and OnGUI for drawing. It may also
 * wrap its own drawing in mainContentStart and mainContentEnd so that drawing is dimmed while the
 * top menu is open. Layout and both button lists are static and are built once from the screen
 * size in the static constructor, while topMenuActive and selectedTopIndex belong to each
 * instance. Options decides which parts appear and supplies the callbacks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Utilities;
using Data;
using Menu.Screens.Components;
using UnityEngine;
using Utils;
using Screen = UnityEngine.Screen;

namespace Menu.Screens
{
    public class CommonGUI
    {
        #region Velicine

        /// <summary>
        /// These rectangles and textures are static readonly and set once in the static constructor
        /// from the Screen size at that moment, so a later resolution change does not move them.
        /// </summary>
        static readonly TextureDetails btnBack;
        static readonly TextureDetails btnOrbots;
        static readonly TextureDetails topLblBackground;
        static readonly TextureDetails coins;

        /// <summary>
        /// The contracted list holds only the expand toggle. The expanded list starts with the
        /// collapse toggle and then the option buttons, which are filtered every frame by their
        /// shouldShow predicates.
        /// </summary>
        static readonly List<TopButton> topMenuButtonsContracted;
        static readonly List<TopButton> topMenuButtonsExpanded;
        // Coin text cords
        static readonly Rect coinsTextRect;
        static readonly float topMenuPadding;
        static readonly float topMenuRightMargin;
        static readonly float topMenuTopMargin;

        #endregion

        private readonly ScreenBase currentScreen;
        private readonly Options options;

        /// <summary>
        /// A null options falls back to the builder defaults: controls, orbots, top menu and coins
        /// shown, with no back button, label, high-score action or achievements action.
        /// </summary>
        public CommonGUI(ScreenBase currentScreen, Options options = null)
        {
            this.currentScreen = currentScreen;
            this.options = options ?? Options.Builder.create();
        }

        static CommonGUI()
        {
            topLblBackground = new TextureDetails(MenuAssets.Instance.textRect, Resources.Load("Textures/UI/levels_top_line") as Texture);
            // Buttons are 15% of the screen height tall and three heights wide, so a
            // 1080-pixel-high screen gives 162 by 486. They sit at the bottom, back on the left
            // and orbots on the right, each inset by 3% of the height.
            var btnHeight = Screen.height * 0.15f;
            var btnWidth =  btnHeight * (Device.isGamestick ? 3 : 3f);
            btnBack = new TextureDetails(new Rect(Screen.height * 0.03f, Screen.height - MenuAssets.Instance.spacing/2 - btnHeight, btnWidth, btnHeight),
                                         getButtonTexture("back"));
            btnOrbots = new TextureDetails(new Rect(Screen.width - btnWidth - Screen.height * 0.03f, Screen.height - MenuAssets.Instance.spacing/2 - btnHeight, btnWidth, btnHeight),
                                           getButtonTexture("orbots"));
            MenuAssets menuAsset = MenuAssets.Instance;
            // The coin icon is a square 8% of the screen height. Its count label starts 1.25 icon
            // widths from the icon's left edge, leaving a quarter-icon gap, and is four icons
            // wide.
            var coinSize = Screen.height * 0.08f;
            var coinWidth = coinSize;
            var coinLeft =  Screen.height * 0.06f;
            var coinTop = Screen.height * 0.06f;
            coins = new TextureDetails(new Rect(coinLeft * 0.9f, coinTop, coinWidth, coinSize), Resources.Load("coin1") as Texture);
            coinsTextRect = new Rect(coinLeft * 0.9f + coinWidth * 1.25f, coinTop, coinWidth * 4, coinSize);

            topMenuTopMargin = Screen.height * (Device.isGamestick ? 0.038f : 0.05f);
            topMenuRightMargin = Screen.width * 0.03f;
            topMenuPadding = Screen.width * 0.005f;

            var topButtonSize = new Vector2(menuAsset.btnWSquare, menuAsset.btnHSquare);
            var toggleButtonSize = new Vector2(menuAsset.btnWSquare, menuAsset.btnGpHSquare);

            topMenuButtonsContracted = F.list(new TopButton(toggleButtonSize, getButtonTexture("more"), cg => cg.topMenuActive = true));
            // Closing through this first button is deferred with ASync.NextFrame, so the loops in
            // topMenuGUI and Update that are walking the expanded list this frame finish over it.
            // Buttons are laid out right to left, so the first entry sits at the far right. The
            // sound and music pairs have opposite predicates, so exactly one button of each pair
            // is visible.
            topMenuButtonsExpanded = F.list
                (new TopButton(toggleButtonSize, getButtonTexture("less"), cg => ASync.NextFrame(() => cg.topMenuActive = false)),
                new TopButton(topButtonSize, getButtonTexture("free"), cg => GeneralInfo.hasUnfollowedNetwork && !Device.gamepadOnly,
                    cg => cg.currentScreen.menu.screen = new FreeCoinsPopup(cg.currentScreen)),
                new TopButton(topButtonSize, getButtonTexture("highscores"), cg => cg.options.onHighScore != null, cg => cg.options.onHighScore()),
                new TopButton(topButtonSize, getButtonTexture("achievements"), cg => cg.options.onAchievements != null && !Device.isGamestick, cg => cg.options.onAchievements()),
                new TopButton(topButtonSize, getButtonTexture("sound_off"), cg => !GeneralInfo.soundOn, cg => GeneralInfo.soundOn = true),
                new TopButton(topButtonSize, getButtonTexture("sound_on"), cg => GeneralInfo.soundOn, cg => GeneralInfo.soundOn = false),
                new TopButton(topButtonSize, getButtonTexture("music_off"), cg => !GeneralInfo.musicOn, cg => GeneralInfo.musicOn = true),
                new TopButton(topButtonSize, getButtonTexture("music_on"), cg => GeneralInfo.musicOn, cg => GeneralInfo.musicOn = false),
                new TopButton(topButtonSize, getButtonTexture("controls"), cg => Device.isDesktop || Device.gamepad, cg => cg.currentScreen.menu.screen = new ControlsScreen(cg.currentScreen)),
                new TopButton(topButtonSize, getButtonTexture("info"), cg => cg.currentScreen.menu.screen = new Credits(cg.currentScreen))
            );
        }

        /// <summary>
        /// Both OnGUI and Update index into whichever list this returns, so selectedTopIndex always
        /// counts visible buttons of the current list.
        /// </summary>
        private List<TopButton> topMenuButtons
        {
            get { return topMenuActive ? topMenuButtonsExpanded : topMenuButtonsContracted; }
        }

        public bool topMenuActive { get; private set; }

        public void OnEnter()
        {
        }

        /// <summary>
        /// Draw order is top menu, title, back, orbots, then coins. The coin icon doubles as a
        /// button that opens BuyCoins, and it is hidden while the top menu is open.
        /// </summary>
        public virtual void OnGUI()
        {
            if (options.showTopMenu)
            {
                topMenuGUI();
            }

            screenLabelGUI();

            if (options.onBack != null)
            {
                if(TextureDetailsExtensions.button(btnBack))
                {
                    options.onBack();
                }
            }

            if (options.showOrbots)
            {
                if (TextureDetailsExtensions.button(btnOrbots))
                {
                    switchToOrbots();
                }
            }

            if (options.showCoins && !topMenuActive)
            {
                if (TextureDetailsExtensions.button(coins))
                {
                    currentScreen.menu.screen = new BuyCoins(currentScreen);
                }
                OGUI.DrawOutline(coinsTextRect, GeneralInfo.totalCoins.ToString(), MenuAssets.Instance.lblLargerStyle, Color.black);
            }
        }

        void topMenuGUI()
        {
            // With a controller attached, the collapsed menu is drawn at half alpha. Alpha is set
            // back to 1 after the loop so that later GUI calls are not affected.
            if (Device.hasController && !topMenuActive)
            {
                GUI.color = GUI.color.with(a: 0.5f);
            }

            var buttons = topMenuButtons;
            // Each visible button is placed left of the previous one, starting at the right
            // margin. position counts only visible buttons, so it lines up with selectedTopIndex;
            // the selected button is enlarged by 1.15 only for a gamepad with the menu open.
            var xPosition = Screen.width - topMenuRightMargin;
            var position = 0;
            // Iterate from right to left
            for (var i = 0; i < buttons.Count; i++)
            {
                var button = buttons[i];
                // Hidden buttons take no space and no index.
                if (!button.shouldShow(this)) continue;

                var x = xPosition - button.size.x;
                // Example: with a 1920-wide screen the right margin is 57.6, so a 100-wide first
                // button starts at x = 1920 - 57.6 - 100 = 1762.4, and that value becomes the next
                // button's right edge.
                var r = new Rect(x, topMenuTopMargin, button.size.x, button.size.y).scale(Device.gamepad && topMenuActive && position == selectedTopIndex ? 1.15f : 1f);
                xPosition = x;
                if (OGUI.button(r, button.texture)) {
                    button.onClick(this);
                }

                position++;
            }
            
            GUI.color = GUI.color.with(a: 1f);
        }

        /// <summary>
        /// The title is dimmed to half alpha while the top menu is open. Alpha is reset even when
        /// no label was set and nothing was drawn.
        /// </summary>
        void screenLabelGUI()
        {
            if (topMenuActive)
            {
                GUI.color = GUI.color.with(a: 0.5f);
            }

            if (options.screenLabel != null)
            {
                GUI.DrawTexture(topLblBackground.position, topLblBackground.texture);
                OGUI.DrawOutline(
                    topLblBackground.position,
                    options.screenLabel,
                    MenuAssets.Instance.lblStyle, Color.black);
            }

            GUI.color = GUI.color.with(a: 1f);
        }

#region Velicine default
        /// <summary>
        /// Index of the selected button among the visible top buttons, counted from the rightmost.
        /// It persists across opening and closing and is wrapped into range on each Update.
        /// </summary>
        private int selectedTopIndex = 0;
        
        public void Update()
        {
            
            // Start opens the controls screen, which is the gamestick configuration on gamestick
            // devices. Y toggles the top menu immediately, unlike the collapse button, which waits
            // a frame.
            if (options.showControls && Controls.btnStart)
            {
                switchToControls(currentScreen);
            }
            

            if (options.showTopMenu && Controls.btnY)
            {

                topMenuActive = !topMenuActive;
            }
            if (topMenuActive)
            {
                // Left raises the index because index 0 is the rightmost button.
                if (Controls.genericLeftPressed)
                {
                    selectedTopIndex++;
                }
                if (Controls.genericRightPressed)
                {
                    selectedTopIndex--;
                }
                // Wraps the index into 0..visibleCount-1. C# % keeps the dividend's sign, so -1 %
                // 5 is -1, and the following step turns it into 4. The expanded list's collapse
                // and info buttons have no predicate, so visibleCount is at least 2 here.
                var visibleCount = topMenuButtons.Count(b => b.shouldShow(this));
                selectedTopIndex %= visibleCount;

                if (selectedTopIndex < 0)
                    selectedTopIndex += visibleCount;

                // Action walks the list with the same skip-hidden rule as topMenuGUI to find the
                // selected visible button, runs its onClick and stops.
                if (Controls.actionPressed )
                {
                    var i = 0;
                    var buttons = topMenuButtons;
                    for (var index = 0; index < buttons.Count; index++)
                    {
                        var button = buttons[index];
                        if (!button.shouldShow(this)) continue;

                        if (selectedTopIndex == i)
                        {
                            button.onClick(this);
                            break;
                        }
                        i++;
                    }
                }
            }
  
            if (options.showOrbots && Controls.btnX)
            {
                switchToOrbots();
            }
        }

        /// <summary>
        /// Picks the screen type by device, passes current in as its previous screen, and replaces
        /// the menu's current screen with it.
        /// </summary>
        private void switchToControls(ScreenBase current) {
            ScreenBase screen;
            if (Device.isGamestick) {
                screen = new GamestickConfiguration(current);
            } else {
                screen = new ControlsScreen(current);
            }
            currentScreen.menu.screen = screen;
        }
        
        private void switchToOrbots()
        {
            // The main camera's current Euler angles are handed to the transition screen.
            currentScreen.menu.screen = new TransitionToOrbots(currentScreen, Camera.main.transform.eulerAngles);
        }

        private static Texture getButtonTexture(string name) {
            return Asset.tDevspec("buttons/btn_{0}" + name);
        }
#endregion

        /// <summary>
        /// Call this before drawing screen content and mainContentEnd after it. Content is drawn at
        /// 20% alpha while the top menu is open, and mainContentEnd always restores full alpha.
        /// </summary>
        public void mainContentStart()
        {
            if (topMenuActive)
            {
                GUI.color = GUI.color.with(a: 0.2f);
            }
        }

        public void mainContentEnd()
        {
            GUI.color = GUI.color.with(a: 1f);
        }

        /// <summary>
        /// Read-only flags and callbacks consumed by CommonGUI. A null onBack hides the back
        /// button, and a null onHighScore or onAchievements hides the matching top button.
        /// </summary>
        public class Options
        {
            public readonly bool showControls;
            public readonly Action onHighScore;
            public readonly Action onAchievements;
            public readonly Action onBack;
            public readonly bool showOrbots;
            public readonly string screenLabel;
            public readonly bool showTopMenu;
            public readonly bool showCoins;

            public Options(bool showControls,
                             Action onHighScore,
                             Action onAchievements,
                             Action onBack,
                             bool showOrbots,
                             string screenLabel,
                             bool showTopMenu,
                             bool showCoins) {
                this.showControls = showControls;
                this.onHighScore = onHighScore;
                this.onAchievements = onAchievements;
                this.onBack = onBack;
                this.showOrbots = showOrbots;
                this.screenLabel = screenLabel;
                this.showTopMenu = showTopMenu;
                this.showCoins = showCoins;
            }

            /// <summary>
            /// A chainable builder whose with-methods each set one field and return the same
            /// instance. The defaults show controls, orbots, top menu and coins, and leave the
            /// label and all callbacks null.
            /// </summary>
            public class Builder
            {
                protected bool showControls = true;
                protected Action onHighscore;
                protected Action onAchievements;
                protected Action onBack;
                protected bool showOrbots = true;
                protected bool showSoundButtons = true;
                protected bool showTopMenu = true;
                protected bool showCoins = true;
                protected string screenLabel;

                protected Builder() { }

                public static Builder apply()
                {
                    return new Builder();
                }

                public static Options create()
                {
                    return apply().build();
                }

                /// <summary>
                /// backOnly turns off controls, orbots, top menu and coins and sets the back
                /// action; backAndCoinsOnly then turns coins back on.
                /// </summary>
                public static Builder backOnly(Action onBack)
                {
                    return apply()
                        .withControls(false)
                        .withOrbots(false)
                        .withTopMenu(false)
                        .withCoins(false)
                        .withBack(onBack);
                }

                public static Builder backAndCoinsOnly(Action onBack)
                {
                    return backOnly(onBack).withCoins(true);
                }

                public Builder withControls(bool value)
                {
                    showControls = value;
                    return this;
                }

                public Builder withHighScore(Action action)
                {
                    onHighscore = action;
                    return this;
                }

                public Builder withAchievements(Action action)
                {
                    onAchievements = action;
                    return this;
                }

                public Builder withBack(Action action)
                {
                    onBack = action;
                    return this;
                }

                public Builder withOrbots(bool value)
                {
                    showOrbots = value;
                    return this;
                }

                public Builder withScreenLabel(String value)
                {
                    screenLabel = value;
                    return this;
                }

                public Builder withTopMenu(bool value)
                {
                    showTopMenu = value;
                    return this;
                }

                public Builder withCoins(bool value)
                {
                    showCoins = value;
                    return this;
                }

                public Options build()
                {
                    return new Options(showControls, onHighscore, onAchievements, onBack, showOrbots, screenLabel,
                                       showTopMenu, showCoins);
                }
            }
        }

        /// <summary>
        /// A top-menu entry with a fixed size and texture, a visibility predicate and an action.
        /// Both delegates receive the owning CommonGUI, so the static lists can act on each
        /// instance.
        /// </summary>
        public struct TopButton
        {
            public readonly Vector2 size;
            public readonly Texture texture;
            public readonly Fn<CommonGUI, bool> shouldShow;
            public readonly Act<CommonGUI> onClick;

            public TopButton(Vector2 size, Texture texture, Fn<CommonGUI, bool> shouldShow, Act<CommonGUI> onClick)
            {
                this.size = size;
                this.texture = texture;
                this.shouldShow = shouldShow;
                this.onClick = onClick;
            }

            /// <summary>
            /// Without a predicate, the button is shown whenever its list is active.
            /// </summary>
            public TopButton(Vector2 size, Texture texture, Act<CommonGUI> onClick) : this(size, texture, __ => true, onClick) { }
        }
    }
}

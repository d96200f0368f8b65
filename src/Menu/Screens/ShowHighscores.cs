/*
 * Builds a menu screen for either all-time or per-world highscores. It falls back to an Ok popup
 * when the device's highscore service reports no support. The constructor sets up a back-only GUI
 * and a title with a loading note, then hands this screen to the service to show the leaderboard.
 * Update and OnGUI pass each frame to the base screen and its components.
 */
using System;
using Menu.Popups;
using Menu.Screens.Components;
using Scripts.Menu;
using UnityEngine;
using Highscores;

namespace Menu.Screens
{
    public class ShowHighscores : ScreenWithParent
    {
        private readonly CommonGUI commonGui;
        public readonly CenteredText centeredText;

        /// <summary>
        /// Private, so callers go through apply, which checks support first.
        /// </summary>
        private ShowHighscores(IHighscores highscores, Highscores.Kind kind, string text, ScreenBase previous) : base(previous)
        {
            commonGui = new CommonGUI(this, CommonGUI.Options.Builder.backOnly(goBack).build());
            centeredText = new CenteredText(text + "\n\nloading...");
            // Runs after both fields are assigned, so they exist when the service receives this
            // screen.
            highscores.showLeaderboard(this, kind);
        }

        private static ScreenBase ifSupported(ScreenBase previous, Func<IHighscores, ShowHighscores> create)
        {
            var highscores = Highscores.Highscores.Instance;
            // Returns ScreenBase so the unsupported case can yield an Ok popup parented to
            // previous; create runs only when supported.
            return highscores.supported ? create(highscores) : new Ok(previous, "Highscores are not supported on your device.");
        }

        public static ScreenBase apply(ScreenBase previous)
        {
            return ifSupported(previous, (highscores) => new ShowHighscores(highscores, new Highscores.Kind.Global(), "All-Time Highscores", previous));
        }

        public static ScreenBase apply(int world, ScreenBase previous)
        {
            return ifSupported(previous, (highscores) => new ShowHighscores(highscores, new Highscores.Kind.World(world), GeneralInfo.getWorldName(world) + " World Highscores", previous));
        }

        public override void Update()
        {
            base.Update();
            commonGui.Update();
        }
    
        public override void OnGUI()
        {
            base.OnGUI();
            commonGui.OnGUI();
            // Drawn after the common GUI, so the text paints over it.
            centeredText.OnGUI();
        }
    }
}

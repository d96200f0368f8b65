using UnityEngine;
using Utils;

namespace Menu.Screens {
    /// <summary>
    /// Tutorial picture over the paused run; any key, click or touch returns to the same run.
    /// </summary>
    class Tutorial : InGameRunningScreen {
        /// <summary>
        /// Indexed by tutorial number, 1 to 8, each loaded on its first showing.
        /// </summary>
        static readonly Texture[] textures = new Texture[9];

        readonly LevelRun run;
        readonly int number;

        public Tutorial(LevelRun run, int number) :
            base(run.previous, run.gameMode, run.gameResources, withoutMenuButton: true, withBlackBackground: true, hideTopButtons: true) {
            this.run = run;
            this.number = number;
            if (textures[number] == null) textures[number] = Data.Asset.tDevspec("tutorials/{0}tutorial_" + number);
        }

        public override void OnEnter() {
            base.OnEnter();
            Time.timeScale = 0;
            LevelState.gamePauseEvent.push(true);
        }

        public override void OnExit(ScreenBase newScreen) {
            base.OnExit(newScreen);
            Time.timeScale = 1;
            LevelState.gamePauseEvent.push(false);
        }

        /// <summary>
        /// The in-game base update is left out, so its retry, pause and quit keys cannot act while
        /// a key press dismisses the tutorial.
        /// </summary>
        public override void Update() {
            if (Controls.anyKeyPressed) pauseAction();
        }

        public override void OnGUI() {
            base.OnGUI();
            GUI.DrawTexture(new Rect(Screen.width * 0.1f, Screen.height * 0.1f, Screen.width * 0.8f, Screen.height * 0.8f), textures[number], ScaleMode.ScaleToFit);
        }

        protected override void pauseAction() {
            menu.screen = run;
        }
    }
}

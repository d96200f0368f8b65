/*
 * Holds the worlds, orbot handlers and world bottom shared by running in-game screens, passed on
 * as one GameResources value when one such screen hands over to another.
 */
namespace Menu.Screens {
    public abstract class InGameRunningScreen : global::Menu.InGameScreen {
        public readonly GameResources gameResources;

        protected InGameRunningScreen(ScreenBase previous, Data.GameMode gameMode, GameResources gameResources, bool withoutMenuButton = false, bool withBlackBackground = true, bool hideTopButtons = false)
            : base(previous, gameMode, withoutMenuButton, withBlackBackground, hideTopButtons) {
            this.gameResources = gameResources;
        }

        public UnityEngine.GameObject[] worlds { get { return gameResources.worlds; } }
        public Orbot.InGameHandling[] orbots { get { return gameResources.orbots; } }
        public float worldBottom { get { return gameResources.worldBottom; } }

        public override void OnExit(ScreenBase newScreen) {
            base.OnExit(newScreen);
            // Orbot resources are cleaned up only when leaving for a screen outside this family,
            // so moving between running-game screens keeps them alive.
            if (!(newScreen is InGameRunningScreen)) RegularLoading.cleanupResources(orbots);
        }

        /// <summary>
        /// An immutable bundle; copying the struct copies the array references, so every holder
        /// sees the same worlds and orbots.
        /// </summary>
        public struct GameResources {
            public readonly UnityEngine.GameObject[] worlds;
            public readonly Orbot.InGameHandling[] orbots;
            public readonly float worldBottom;

            public GameResources(UnityEngine.GameObject[] worlds, Orbot.InGameHandling[] orbots, float worldBottom) {
                this.worlds = worlds;
                this.orbots = orbots;
                this.worldBottom = worldBottom;
            }
        }
    }
}

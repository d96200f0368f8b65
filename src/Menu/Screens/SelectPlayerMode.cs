/*
 * Screen that chooses between single player and multiplayer. Up or down input toggles the
 * highlighted choice, and the action input confirms it; clicking or touching a button confirms
 * that button directly. Single player opens WorldSelection for 1 player, and multiplayer opens
 * SelectPlayerNum. The button rects are computed once, in the static constructor, from the screen
 * size at that moment.
 */
using com.beltelor.TLPGame;
using Scripts.Menu;
using UnityEngine;
using Asset = Data.Asset;

namespace Menu.Screens {
    internal class SelectPlayerMode : ScreenWithParent {
        private static readonly TextureDetails
            singleplayerBtn, multiplayerBtn;

        private readonly CommonGUI commonGui;
        private bool spSelected = true;

        public SelectPlayerMode(ScreenBase previous) : base(previous) {
            commonGui = new CommonGUI(this,
                CommonGUI.Options.Builder
                    .backOnly(goBack)
                .withScreenLabel("Select Mode")
                .build()
            );
        }

        /// <summary>
        /// Two 452x137 buttons are centred horizontally around a point 4% of the height below the
        /// screen centre, each kept 1% of the height from that point. On a 1920x1080 screen, offset
        /// 11 (10.8 rounded), x 734 and y 583.2 give single player at y 435.2 and multiplayer at y
        /// 594.2.
        /// </summary>
        static SelectPlayerMode() {
            var offsetInUnits = Mathf.RoundToInt(Screen.height * 0.01f);
            var x = Screen.width / 2 - 226;
            var y = Screen.height / 2 + Screen.height * 0.04f;

            singleplayerBtn =
                new TextureDetails(
                    new Rect(x, y - 137 - offsetInUnits, 452, 137),
                    Asset.texture("buttons/btn_singleplayer"),
                    Asset.texture("buttons/btn_singleplayer_highlighted")
                );
            multiplayerBtn =
                new TextureDetails(
                    new Rect(x, y + offsetInUnits, 452, 137),
                    Asset.texture("buttons/btn_multiplayer"),
                    Asset.texture("buttons/btn_multiplayer_highlighted")
                );
        }

        public override void OnEnter() {
            base.OnEnter();
            commonGui.OnEnter();
        }

        public override void Update() {
            base.Update();
            commonGui.Update();
            if (Utils.Controls.genericUpPressed || Utils.Controls.genericDownPressed) {
                // With only two options, either direction toggles the selection.
                spSelected = !spSelected;
            }

            if (Utils.Controls.actionPressed) {
                selectMode(spSelected);
            }
        }

        public override void OnGUI() {
            base.OnGUI();
            commonGui.OnGUI();
            // A button is drawn highlighted only when a controller is present and it is the
            // selected option; the else-if lets at most one click act per frame.
            if (singleplayerBtn.button(spSelected && Utils.Device.hasController)) {
                selectMode(true);
            }
            else if (multiplayerBtn.button(!spSelected && Utils.Device.hasController)) {
                selectMode(false);
            }
            Asset.gpMoveAndSelectInfo.each(a => a.texture(false, 1f));
        }

        private void selectMode(bool singlePlayer) {
            menu.screen = 
                singlePlayer ? 
                new WorldSelection(this, 1) : 
                new SelectPlayerNum(this);
        }
    }
}

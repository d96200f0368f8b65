/*
 * Multiplayer screen that picks how many players will play. With 3 sections starting at 2 players,
 * indices 0 to 2 mean 2 to 4 players. Left and right input move the selection with wraparound, and
 * the action input or a button click opens WorldSelection with that player count. The button
 * layout is built once, in the static constructor, from the screen size at that moment.
 */
using com.beltelor.TLPGame;
using Scripts.Menu;
using UnityEngine;
using Asset = Data.Asset;

namespace Menu.Screens {
    internal class SelectPlayerNum : ScreenWithParent {
        private const int sections = 3;
        private const int minPlayers = 2;

        private static readonly TextureDetails[] playerBtns;

        private readonly CommonGUI commonGui;
        private int selectedIndex;

        public SelectPlayerNum(ScreenBase previous) : base(previous) {
            commonGui = new CommonGUI(this,
                CommonGUI.Options.Builder
                    .backOnly(goBack)
                    .withScreenLabel("Select Players")
                    .build()
            );
        }

        /// <summary>
        /// Three 256x256 buttons are centred at a quarter, a half and three quarters of the width;
        /// on a 1280-wide screen their x values are 192, 512 and 832. The texture names carry the
        /// player count, so index 0 loads btn_multiplayer_2p.
        /// </summary>
        static SelectPlayerNum() {
            playerBtns = new TextureDetails[sections];
            var xOffset = Screen.width / 4;
            var y = Screen.height / 2 + Screen.height * 0.04f - 128;
            for (int i = 0; i < sections; i++) {
                var x = xOffset * (i + 1) - 128;
                var texturePath = string.Format("buttons/btn_multiplayer_{0}p", i + minPlayers);
                playerBtns[i] =
                    new TextureDetails(
                        new Rect(x, y, 256, 256),
                        Asset.texture(texturePath),
                        Asset.texture(texturePath + "_highlighted")
                    );
            }
        }

        public override void OnEnter() {
            base.OnEnter();
            commonGui.OnEnter();
        }

        public override void Update() {
            base.Update();
            commonGui.Update();
            if (Utils.Controls.genericLeftPressed) {
                selectedIndex--;
            }
            if (Utils.Controls.genericRightPressed) {
                selectedIndex++;
            }

            // C# % keeps the sign, so a left press from 0 gives -1 % 3 = -1, and adding 3 wraps it
            // to 2. A right press from 2 gives 3 % 3 = 0.
            selectedIndex %= sections;
            if (selectedIndex < 0) selectedIndex += sections;

            if (Utils.Controls.actionPressed) {
                selectPlayers(selectedIndex);
            }
        }

        public override void OnGUI() {
            base.OnGUI();
            commonGui.OnGUI();
            for (int i = 0; i < playerBtns.Length; i++) {
                if (playerBtns[i].button(selectedIndex == i && Utils.Device.hasController)) {
                    selectPlayers(i);
                }
            }
        }

        private void selectPlayers(int idx) {
            // Index 0 means 2 players.
            var players = idx + minPlayers;
            menu.screen = new WorldSelection(this, players);
        }
    }
}

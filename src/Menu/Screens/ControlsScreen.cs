/*
 * Shows a single controls diagram with a back button and a "Controls" title, leaving chrome and
 * input to CommonGUI. The diagram is kept in a static field and is loaded only by the first
 * instance, so its rectangle and device choice stay fixed for later instances.
 */
using Data;
using UnityEngine;
using Scripts.Menu;
using Object = UnityEngine.Object;
using Utils;

namespace Menu.Screens {
    class ControlsScreen : ScreenWithParent
    {
        readonly CommonGUI commonGui;
        static TextureDetails controls;
        private Rect screenRect;
        public ControlsScreen(ScreenBase previous) : base(previous) {
            this.commonGui = new CommonGUI(this, CommonGUI.Options.Builder.backOnly(goBack).withScreenLabel("Controls").build());

            if (ControlsScreen.controls == null)
                loadResources();
        }

        public override void Update()
        {
            base.Update();
            commonGui.Update();
        }

        public override void OnGUI()
        {
            base.OnGUI();
            // The diagram is drawn before commonGui so the back button and title stay on top of
            // it.
            GUI.DrawTexture(ControlsScreen.controls.position, ControlsScreen.controls.texture);
            commonGui.OnGUI();
        }

        private void loadResources() {
            // The diagram is 63% of the screen height tall and twice that wide, centred
            // horizontally and placed 20% down. The image is chosen in this order: desktop with
            // gamepad, desktop, Android TV, and otherwise the last variant.
            float height = Screen.height * 0.63f;
            float width = height * 2f;
            controls = new TextureDetails(
                new Rect(Screen.width / 2 - width / 2f, Screen.height * 0.2f, width, height),
                Asset.texture(
                    Device.isDesktop && Device.gamepad
                        ? "controls_pc_gamepad"
                        : Device.isDesktop
                            ? "controls_pc"
                            : Device.isAndroidTv
                                ? "controls_android_tv"
                                : "controls_shield")
            );
        }
    }
}

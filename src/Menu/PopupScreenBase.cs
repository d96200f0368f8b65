using Data;
using UnityEngine;

namespace Menu {
    /// <summary>
    /// Base of the popups: draws the popup's text over a darkened screen. Subclasses draw their
    /// buttons in the row at popupButtonY.
    /// </summary>
    public abstract class PopupScreenBase : ScreenBase {
        static GUIStyle textStyle;
        readonly string text;

        protected PopupScreenBase(Menu menu, string text) : base(menu) {
            this.text = text;
            if (textStyle == null) textStyle = MenuAssets.Instance.getFontStyle(s => s.wordWrap = true);
        }

        /// <summary>
        /// YesNo sets its two buttons apart by this width, which keeps the pair centred.
        /// </summary>
        protected static float popupButtonWidth { get { return Screen.height * 23.5f / 139f; } }
        protected static float popupButtonHeight { get { return Screen.height * 0.1f; } }
        protected static float popupButtonY { get { return Screen.height * 0.65f; } }

        public override void OnGUI() {
            base.OnGUI();
            OGUI.BlackBackground();
            OGUI.DrawOutline(
                new Rect(Screen.width * 0.15f, Screen.height * 0.2f, Screen.width * 0.7f, popupButtonY - Screen.height * 0.25f),
                text, textStyle, Color.black
            );
        }

        protected static TextureDetails popupButtonTexture(string name, Rect rect) {
            return new TextureDetails(rect, Asset.tDevspec("buttons/btn_{0}" + name));
        }
    }
}

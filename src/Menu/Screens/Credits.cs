/*
 * Shows the credits image with four invisible buttons over it; each opens an external link and
 * reports the click through the design object. The texture and rectangles are static and are
 * computed by the first instance. The image is 63% of the screen height tall and twice as wide,
 * and back is the only chrome.
 */
using Analytics;
using Data;

using Scripts.Menu;
using UnityEngine;
using Utils;
using Object = UnityEngine.Object;

namespace Menu.Screens {
    class Credits : ScreenWithParent
    {
        #region Velicine unpredictable
        readonly CommonGUI commonGui;

        private static Rect LORVARELRect;
        private static Rect MelvifenRect;
        private static Rect FacebookRect;
        private static Rect TwitterRect;
        private static TextureDetails creditsTexture;

        #endregion

        public Credits(ScreenBase previous) : base(previous) {
            this.commonGui = new CommonGUI(this, CommonGUI.Options.Builder.backOnly(goBack).build());

            if(creditsTexture == null) {
                float height = Screen.height * 0.63f;
                float width = height * 2;
                creditsTexture = new TextureDetails(
                    new Rect(Screen.width / 2 - width / 2f, Screen.height * 0.15f, width, height),
                    Resources.Load("credits" + (Device.isDesktop ? "" : "_mobile")) as Texture
                );
                
                // Link areas are positioned relative to the image's left edge. The first area
                // moves between the desktop and mobile layouts because a mobile image variant is
                // loaded off desktop. The two social areas sit side by side right of centre, each
                // a tenth of the image width, with a 1% gap (0.11 - 0.1).
                LORVARELRect = new Rect(Screen.width / 2 - width / 2f + Screen.height * (Device.isDesktop ? 0.05f: 0.09f), Screen.height * (Device.isDesktop ? 0.23f: 0.46f), width * 0.32f, width * 0.25f * 0.8f);
                MelvifenRect = new Rect(Screen.width / 2 - width / 2f + Screen.height * 0.09f, Screen.height * 0.2f, width * 0.32f, width * 0.25f * 0.7f);
                FacebookRect = new Rect(Screen.width/2 + Screen.height*0.112f, Screen.height * 0.625f, width*0.1f, width*0.1f);
                TwitterRect = new Rect(Screen.width/2 + Screen.height*0.112f + width*0.11f, Screen.height * 0.625f, width*0.1f, width*0.1f);

            }
        }

        public override void Update() {
            base.Update();
            commonGui.Update();
        }

        public override void OnGUI() {
            base.OnGUI();
            commonGui.OnGUI();
            // Unlike the controls screen, commonGui draws first here, so the image covers any
            // chrome it overlaps.
            GUI.DrawTexture(creditsTexture.position, creditsTexture.texture);
            IDesign design = instance.get.design;
            // Empty content and GUIStyle.none make each button an invisible hit area; a click
            // opens the link first and then reports it.
            if (GUI.Button(MelvifenRect, GUIContent.none, GUIStyle.none)) {
                Application.OpenURL(Links.MELVIFEN);
                design.creditsMelvifenLinkClicked();
            }
            if (GUI.Button(LORVARELRect, GUIContent.none, GUIStyle.none)) {
                Application.OpenURL(Links.WEB);
                design.creditsLORVARELLinkClicked();
            }
            if (GUI.Button(FacebookRect, GUIContent.none, GUIStyle.none)) {
                Application.OpenURL(Links.FACEBOOK);
                design.creditsFacebookLinkClicked();
            }
            if (GUI.Button(TwitterRect, GUIContent.none, GUIStyle.none)) {
                Application.OpenURL(Links.TWITTER);
                design.creditsTwitterLinkClicked();
            }
        }
    }
}

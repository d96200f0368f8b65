/*
 * Shows a popup that pays coins for opening social network pages. It has a back button plus one
 * button for each network that GeneralInfo still reports as unfollowed. The button textures are
 * static and are created by the first instance, and repositionButtons recomputes their rectangles
 * from the same GeneralInfo flags. A click on a network button records the follow, opens the link
 * and reports an analytics event. It then goes through afterLinkClicked, which grants coins, lays
 * out the row again and closes the popup once GeneralInfo.hasUnfollowedNetwork is false.
 */
using UnityEngine;
using Utils;

namespace Menu.Screens {
    class FreeCoinsPopup : PopupScreenBase {
        static TextureDetails btnFacebook;
        static TextureDetails btnTwitter;
        static TextureDetails btnGoogle;
        static TextureDetails backTexture;
        readonly ScreenBase previous;

        public FreeCoinsPopup(ScreenBase previous)
            : base(previous.menu, "Follow us on social networks and get free coins!") {
            this.previous = previous;
            // btnFacebook is assigned last in loadResources, so a non-null value means every
            // texture has already been loaded.
            if (btnFacebook == null) loadResources();
        }

        void goBack() {
            menu.screen = previous;
        }

        public override void OnGUI() {
            base.OnGUI();
            var design = Analytics.instance.get.design;
            if (backTexture.button()) goBack();
            // The flag is tested before the button is drawn, so an already followed network's
            // button is neither drawn nor clickable, even though its old rectangle stays in place.
            if (!GeneralInfo.followedTwitter && btnTwitter.button()) {
                GeneralInfo.followTwitter();
                Application.OpenURL(Data.Links.TWITTER);
                design.freeZetiumTwitterLinkClicked();
                afterLinkClicked();
            }
            if (!GeneralInfo.followedGooglePlus && btnGoogle.button()) {
                GeneralInfo.followGoogle();
                Application.OpenURL(Data.Links.GOOGLE_PLUS);
                design.freeZetiumGooglePlusLinkClicked();
                afterLinkClicked();
            }
            if (!GeneralInfo.likedFacebook && btnFacebook.button()) {
                GeneralInfo.followFacebook();
                Application.OpenURL(Data.Links.FACEBOOK);
                design.freeZetiumFacebookLinkClicked();
                afterLinkClicked();
            }
        }

        void afterLinkClicked() {
            repositionButtons();
            // Coins are added once per click; after a network's follow flag is set, its button is
            // no longer drawn and cannot pay out again.
            GeneralInfo.totalCoins += GeneralInfo.COINS_FOR_FOLLOWING;
            if (!GeneralInfo.hasUnfollowedNetwork) goBack();
        }

        public override void Update() {
            base.Update();
            if (Controls.backPressed) goBack();
        }

        void repositionButtons() {
            // Counting starts at 1 for the back button. For example, with Twitter and Facebook
            // unfollowed the row has 3 slots: back in slot 1, Twitter in 2, Facebook in 3.
            int buttonCount = 1;
            if (!GeneralInfo.likedFacebook) buttonCount++;
            if (!GeneralInfo.followedTwitter) buttonCount++;
            if (!GeneralInfo.followedGooglePlus) buttonCount++;

            // Back button
            backTexture.position = getButtonRect(1, buttonCount);
            int buttonId = 2;

            if (!GeneralInfo.followedTwitter) btnTwitter.position = getButtonRect(buttonId++, buttonCount);
            if (!GeneralInfo.followedGooglePlus) btnGoogle.position = getButtonRect(buttonId++, buttonCount);
            if (!GeneralInfo.likedFacebook) btnFacebook.position = getButtonRect(buttonId, buttonCount);
        }

        void loadResources() {
            // Every rectangle starts empty; the repositionButtons call at the end of this method
            // gives them their real positions.
            backTexture = popupButtonTexture("cancel", new Rect(0, 0, 0, 0));

            btnTwitter = new TextureDetails(
                new Rect(0, 0, 0, 0),
                Resources.Load("buttons/btn_free_zetium_twitter") as Texture
            );
            btnGoogle = new TextureDetails(
                new Rect(0, 0, 0, 0),
                Resources.Load("buttons/btn_free_zetium_google") as Texture
            );
            btnFacebook = new TextureDetails(
                new Rect(0, 0, 0, 0),
                Resources.Load("buttons/btn_free_zetium_facebook") as Texture
            );

            repositionButtons();
        }

        /// <summary>
        /// Centres a row of count squares horizontally with a gap of 3% of screen height between
        /// neighbours. For example, count 4 puts ids 1 to 4 at -2, -1, 0 and 1 button widths from
        /// the centre, plus -1.5, -0.5, 0.5 and 1.5 gaps, so the row is symmetric about
        /// Screen.width / 2.
        /// </summary>
        static Rect getButtonRect(int id, int count) {
            var menuAssets = MenuAssets.Instance;
            return new Rect(
                Screen.width / 2
                + menuAssets.btnWSquare * (id - (1f + count / 2f))
                + Screen.height * ((id - 0.5f * (count + 1)) * 0.03f),
                popupButtonY,
                menuAssets.btnWSquare,
                menuAssets.btnHSquare
            );
        }
    }
}

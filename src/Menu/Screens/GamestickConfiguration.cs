/*
 * Presents a three-page configuration screen for the Gamestick that scrolls horizontally. Page 0
 * holds the controls picture and an options note, page 1 the music and sound toggles, and page 2
 * the credits. Each element's rectangle is laid out once, in static fields, at its page's absolute
 * x, with page n shifted right by n screen widths. Every draw subtracts paging.hOffset, so the
 * whole strip slides as the Paging moves. Left and right input change the page, and while the
 * audio page is current, X and Y toggle sound and music just as clicking the toggles does.
 */
using Scripts.Menu;
using UnityEngine;
using Utils;

namespace Menu.Screens {
    class GamestickConfiguration : ScreenWithParent {
        readonly Paging paging;
        readonly CommonGUI commonGui;

        static TextureDetails gsControls, gsCredits, gsOptions, gsMusic, gsSound;

        public GamestickConfiguration(ScreenBase previous) : base(previous) {
            paging = new Paging(3);
            commonGui = new CommonGUI(this, CommonGUI.Options.Builder.backOnly(goBack).build());
            // All five textures are loaded together, so a null gsControls means none of them has
            // been loaded yet.
            if (gsControls == null) loadResources();
        }

        public override void OnGUI() {
            base.OnGUI();
            paging.OnGUI();
            commonGui.OnGUI();
            draw(gsControls, paging);
            draw(gsCredits, paging);
            draw(gsOptions, paging);
            // The alt texture is passed when music is off, so the button shows the current state
            // and a click flips it.
            if (button(gsMusic, paging, !GeneralInfo.musicOn)) GeneralInfo.musicOn = !GeneralInfo.musicOn;
            if (button(gsSound, paging, !GeneralInfo.soundOn)) GeneralInfo.soundOn = !GeneralInfo.soundOn;
        }

        public override void Update() {
            base.Update();
            paging.Update();
            commonGui.Update();
            handleInput();
        }

        void handleInput() {
            if (Controls.genericRightPressed) {
                paging.MoveRight();
            }
            else if (Controls.genericLeftPressed) {
                paging.MoveLeft();
            }

            // Page 1 is where gsMusic and gsSound sit, so the face buttons only act while those
            // toggles are on screen.
            if (paging.hOffsetPageInt == 1) handleAudioControlsInput();
        }

        static void handleAudioControlsInput() {
            if (Controls.btnX) {
                GeneralInfo.soundOn = !GeneralInfo.soundOn;
            }
            else if (Controls.btnY) {
                GeneralInfo.musicOn = !GeneralInfo.musicOn;
            }
        }

        static void loadResources() {
            // Options
            float h = Screen.height * 0.1f;
            // The width keeps the image's 155:166 aspect ratio; on a screen 720 pixels high, h is
            // 72 and w is about 67.2.
            float w = h * 155f / 166f;
            gsOptions = new TextureDetails(
                new Rect(Screen.width / 2 - w / 2f, Screen.height * 0.85f, w, h),
                Data.Asset.tDevspec("notes/{0}info_6")
            );

            // Controls
            h = Screen.height * 0.7f;
            // The controls picture is 1900:1024, so at a screen height of 720 it is 504 high and
            // about 935 wide, centred on page 0.
            w = h * 1900f / 1024f;
            float x = Screen.width / 2 - w / 2f;
            gsControls = new TextureDetails(
                new Rect(x, Screen.height * 0.1f, w, h),
                Resources.Load("gamestick_controls") as Texture
            );

            // Credits
            h *= 0.9f;
            w = h * 2;
            // Adding two screen widths moves the credits to page 2; they appear centred when
            // hOffset equals two screen widths.
            float x2 = Screen.width / 2 - w / 2f + Screen.width * 2;
            gsCredits = new TextureDetails(
                new Rect(x2, Screen.height * 0.15f, w, h),
                Resources.Load("credits") as Texture
            );

            // Audio
            h = Screen.height * 0.13f;
            w = h * 996f / 166f;
            // Adding one screen width places the audio toggles on page 1; the two toggles share x
            // and size and differ only in y.
            float x3 = Screen.width / 2 - w / 2f + Screen.width;
            gsMusic = new TextureDetails(
                new Rect(x3, Screen.height * 0.3f, w, h),
                Resources.Load("buttons/btn_gs_music_on") as Texture,
                Resources.Load("buttons/btn_gs_music_off") as Texture
            );
            gsSound = new TextureDetails(
                new Rect(x3, Screen.height * 0.48f, w, h),
                Resources.Load("buttons/btn_gs_sounds_on") as Texture,
                Resources.Load("buttons/btn_gs_sounds_off") as Texture
            );
        }

        static bool button(TextureDetails textureDetails, Paging paging, bool useAltTexture) {
            // position only shifts x, so width, height and y stay as loadResources set them.
            Rect actualRect = position(textureDetails.position, paging);
            Texture textureToUse = useAltTexture ? textureDetails.altTexture : textureDetails.texture;
            return OGUI.button(actualRect, textureToUse, ScaleMode.ScaleToFit);
        }

        static Rect position(Rect basePosition, Paging paging) {
            basePosition.x -= paging.hOffset;
            return basePosition;
        }

        static void draw(TextureDetails textureDetails, Paging paging) {
            GUI.DrawTexture(position(textureDetails.position, paging), textureDetails.texture);
        }
    }
}

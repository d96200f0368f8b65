/*
 * Runs the title screen. On entry it returns the main camera to the pose captured by the first
 * instance, loads the "initial" scene additively if no world object exists, starts blinking the
 * play prompt and shows ads. Play input starts a camera slide that ends on SelectPlayerMode, and
 * the back key opens QuitConfirm; the transitioning flag ignores input during the slide. On
 * gamepads an exit hint texture is also drawn.
 */
using Scripts;
using UnityEngine;
using Utils;
using TLPLib = com.beltelor.TLPLib;
using TLPGame = com.beltelor.TLPGame.TLPGame;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;

namespace Menu.Screens {
    public class Initial : ScreenBase {
        const float blinkInterval = 0.5f;

        /// <summary>
        /// Holds a texture only on gamepad devices; elsewhere it stays none and OnGUI draws nothing
        /// for it.
        /// </summary>
        static Option<TextureDetails> gpExit = F.none<TextureDetails>();

        static bool resourcesLoaded = false;

        bool showText = true;
        /// <summary>
        /// Clearing blinkingEnabled ends the blink loop, and transitioning blocks Update while the
        /// camera slides.
        /// </summary>
        bool transitioning = false, blinkingEnabled = false;

        public static Vector3 cameraPosOrigin;
        public static Quaternion cameraRotOrigin;

        TLPLib.Concurrent.Coroutine coroutine;

        public Initial(Menu menu) : base(menu) {
            if (!resourcesLoaded) loadResources();
        }

        static Camera camera { get { return Camera.main; } }

        public override void OnEnter() {
            ensureInitialAssetsAreCreated();

            // Restoring the pose undoes the leftward shift made by switchToWorldSelection when the
            // player comes back to this screen.
            camera.transform.position = cameraPosOrigin;
            camera.transform.rotation = cameraRotOrigin;

            // Kept so that OnExit can stop the blinking when the screen is left.
            coroutine = menu.StartCoroutine(blink(blinkInterval));

            TLPGame.instance.ads.onSuccess(ads => {
                ads.showBanner();
                ads.showStartInterstitial();
            });
        }

        public override void OnExit(ScreenBase newScreen) {
            base.OnExit(newScreen);
            coroutine.stop();
        }

        public static void ensureInitialAssetsAreCreated() {
            // The tagged world object shows the initial scene is already present, so the scene is
            // loaded additively only when it is missing.
            var world = GameObject.FindGameObjectWithTag(GeneralInfo.TAG_WORLD);
            if (world == null) {
                Application.LoadLevelAdditive("initial");
            }
        }

        public override void Update() {
            // Ignoring input here stops a second slide coroutine from starting.
            if (transitioning) return;
            if (Controls.backPressed) {
                menu.screen = new QuitConfirm(menu, this);
            }
            else if (Device.isDesktop ? Controls.anyKeyPressed : (Device.gamepad ? Controls.actionPressed : Controls.touchBegan)) {
                menu.StartCoroutine(switchToWorldSelection(0.45f));
            }
        }

        public override void OnGUI() {
            if (showText) {
                OGUI.DrawOutline(
                    new Rect(0, Screen.height * 0.8f, Screen.width, Screen.height * 0.02f),
                    Device.gamepad ? "Press A to PLAY!" : (Device.isDesktop ? "Press any key\nto PLAY!" : "Touch the screen\nto PLAY!"),
                    MenuAssets.Instance.lblStyle,
                    Color.black
                );
            }
            gpExit.each(td => {
                td.texture();
            });
        }

        System.Collections.IEnumerator switchToWorldSelection(float duration) {
            transitioning = true;
            // With blinkingEnabled cleared, the blink loop exits on its next wake without
            // toggling, so the prompt hidden below stays hidden.
            blinkingEnabled = false;
            showText = false;
            // The camera moves 30 units per second for about 0.45 s, roughly 13.5 units; the last
            // frame can overshoot slightly because duration may drop below zero.
            while (duration > 0) {
                duration -= Time.deltaTime;
                camera.transform.position += new Vector3(-Time.deltaTime * 30, 0, 0);
                yield return null;
            }
            transitioning = false;
            menu.screen = new SelectPlayerMode(this);
        }

        System.Collections.IEnumerator blink(float interval) {
            blinkingEnabled = true;
            var wait = new WaitForSeconds(interval);
            while (blinkingEnabled) {
                showText = !showText;
                yield return wait;
            }
        }

        void loadResources() {
            resourcesLoaded = true;
            // The origin is wherever the camera stands when the first Initial is built, and every
            // later OnEnter returns to it.
            Initial.cameraPosOrigin = Camera.main.transform.position;
            Initial.cameraRotOrigin = Camera.main.transform.rotation;

            // exit gamepad button
            float h = Screen.height * 0.05f;
            // The width keeps the hint image's 194:64 aspect ratio.
            float w = h * 194f / 64f;
            if (Device.gamepad)
                gpExit = F.some(new TextureDetails(
                                    new Rect(Screen.width / 2 - w / 2f, Screen.height * 0.9f, w, h),
                                    Data.Asset.tDevspec("notes/{0}info_2")
                                ));
        }
    }
}

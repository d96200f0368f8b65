/*
 * Each frame, Update and OnGUI run the base screen, then the shared back-and-coins GUI, then this
 * class's own work: animateRobot spins the platform and picks robot animations, and drawTabs
 * switches between the two shop screens. The ballPicker object holds the robot platform, and every
 * robot access goes through it, so a subclass must assign it before the first Update or OnGUI.
 * Switching tabs hands the same ballPicker and parent screen to the new screen, and OnExit
 * destroys the picker only when leaving for a screen that is not an Orbots screen.
 */
using System;
using com.beltelor.TLPGame;
using Scripts.Menu;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using Asset = Data.Asset;

namespace Menu.Screens {
    /// <summary>
    /// Shared base for the robot shop screens: draws the common back-and-coins GUI and the
    /// Orbots/Upgrades tabs, spins the robot platform and randomly plays the robot's idle animations.
    /// </summary>
    internal abstract class Orbots : ScreenWithParent {
        /// <summary>
        /// Values for robotState: BALL means the robot is rolled up, ROBOT means it stands in its
        /// shop pose, which is the starting state.
        /// </summary>
        private const int BALL = 0;
        private const int ROBOT = 1;

        private static readonly Lazy<Texture> _tabTexture =
            F.lazy(() => Asset.texture("orbots/tab"));
        private static readonly Lazy<Texture> _tabSelectedTexture =
            F.lazy(() => Asset.texture("orbots/tab-selected"));

        private static Texture tabTexture { get { return _tabTexture.get; } }
        private static Texture tabSelectedTexture { get { return _tabSelectedTexture.get; } }

        private readonly CommonGUI commonGui;
        protected GameObject ballPicker;
        /// <summary>
        /// While true, the platform follows the user's drag; animateRobot clears it once the mouse
        /// button or touch is released.
        /// </summary>
        protected bool spinningRobot;
		/// <summary>
		/// Seconds left before a random robot animation may be tried; it is reset to 5 after each
		/// one that plays.
		/// </summary>
		private float emoCooldown = 5;
        private int robotState = ROBOT;

        protected skinDetails _skinDetails {
            // Looked up with GetComponent on every access, so it throws if ballPicker is not yet
            // assigned.
            get { return ballPicker.GetComponent<skinDetails>(); }
        }

        protected Orbots(string title, ScreenBase previous) : base(previous) {
            commonGui = new CommonGUI(this,
                CommonGUI.Options.Builder
                    .backAndCoinsOnly(goBack)
                    .withScreenLabel(title)
                    .build()
            );
        }

        /// <summary>
        /// Wraps the return screen in TransitionFromOrbots with the given camera rotation, so going
        /// back passes through that transition.
        /// </summary>
        protected Orbots(string title, ScreenBase returnScreen, Vector3 originCameraRotation) :
            this(title, new TransitionFromOrbots(originCameraRotation, returnScreen)) { }

        public override void OnEnter() {
            base.OnEnter();
            commonGui.OnEnter();
        }

        public override void OnExit(ScreenBase newScreen) {
            base.OnExit(newScreen);
            // Moving between Orbots screens keeps the picker and field of view, because drawTabs
            // passes the same ballPicker to the next tab.
            if (!(newScreen is Orbots)) {
                UnityEngine.Object.Destroy(ballPicker);
                UnityEngine.Camera.main.fieldOfView = 60;
            }
        }

        public override void Update() {
            base.Update();
            commonGui.Update();
            animateRobot();
        }

        public override void OnGUI() {
            base.OnGUI();
            commonGui.OnGUI();
            drawTabs();
        }

        protected void hideBallPickerButtons() {
            _skinDetails.hideSelectorButtons();
        }

        protected void showBallPickerButtons() {
            _skinDetails.showSelectorButtons();
        }

		private void animateRobot() {
            if (spinningRobot) {
                // On non-desktop devices the drag ends as soon as no touch is active.
                if (!Utils.Device.isDesktop && !Utils.Controls.touching)
                {
                    spinningRobot = false;
                }
                if (Utils.Device.isDesktop && !Input.GetMouseButton(0)) {
                    // for mouse -> no touches attr so we have to poll for mouse state
                    spinningRobot = false;
                }
                if (spinningRobot) {
                    // Scaled by 1280 / Screen.width so the same drag across the screen gives the
                    // same rotation: on a 640-pixel-wide screen, a 10-pixel touch drag gives 10 *
                    // -1 * 2 = -20 degrees.
                    var deltaX = (Utils.Device.isDesktop ? Utils.Controls.xAxis * -10 : Input.touches[0].deltaPosition.x * -1) * (1280f / Screen.width); // 1280 is static width
                    _skinDetails.platform.transform.Rotate(new Vector3(0f, deltaX, 0f));
                }
			} else {
                // With no drag, the platform turns on its own at 20 degrees per second,
                // independent of frame rate.
                _skinDetails.platform.transform.Rotate(new Vector3(0, Time.deltaTime * -20f, 0));
            }

            // Once the cooldown has run out, each frame draws a fresh random value for each
            // branch, giving about a 0.5% chance per check. A standing robot first tries "emotion"
            // and then rolling up; a rolled robot tries standing up. If nothing fires, the
            // cooldown stays negative and the checks repeat on the next frame.
            if (emoCooldown < 0)
            {
                if (UnityEngine.Random.value < 0.005f && robotState == ROBOT)
                {
                    _skinDetails.robot.animation.CrossFade("emotion");
                    emoCooldown = 5;
                }
                else if (UnityEngine.Random.value > 0.995f && robotState == ROBOT)
                {
                    _skinDetails.robot.animation.CrossFade("fromShop");
                    robotState = BALL;
                    emoCooldown = 5;
                }
                else if (UnityEngine.Random.value < 0.005f && robotState == BALL)
                {
                    _skinDetails.robot.animation.CrossFade("toShop");
                    robotState = ROBOT;
                    emoCooldown = 5;
                }
            }
            else {
                emoCooldown -= Time.deltaTime;
            }

            // When no clip is playing, the looping clip for the current state is restarted, so the
            // robot always returns to roll or idleShop after a one-off animation.
            if (!_skinDetails.robot.animation.isPlaying) {
				_skinDetails.robot.animation.Play(robotState == BALL ? "roll" : "idleShop");
			}
		}

        private void drawTabs() {
            // The active tab is read from the menu's current screen type: OrbotSkins selects the
            // Orbots tab, and any other screen selects Upgrades.
            bool orbotsActive = menu.screen is OrbotSkins;
            Texture orbotsTabTexture = orbotsActive ? tabSelectedTexture : tabTexture;
            Texture upgradesTabTexture = (orbotsActive) ? tabTexture : tabSelectedTexture;
            bool orbotsTabClicked = OGUI.button(rRect(0.34999996f, 0.07f, 0.3f, 0.061574075f), orbotsTabTexture, ScaleMode.ScaleToFit);
            // The label is drawn over the same rect as its button, so it sits on top of the tab
            // texture.
            OGUI.DrawOutline(rRect(0.34999996f, 0.07f, 0.3f, 0.061574075f), "Orbots", MenuAssets.Instance.lblStyle, Color.black);
            bool upgradesTabClicked = OGUI.button(rRect(0.65999997f, 0.07f, 0.3f, 0.061574075f), upgradesTabTexture, ScaleMode.ScaleToFit);
            OGUI.DrawOutline(rRect(0.65999997f, 0.07f, 0.3f, 0.061574075f), "Upgrades", MenuAssets.Instance.lblStyle, Color.black);
            // Clicking the tab that is already active does nothing, and only the inactive tab
            // opens a new screen.
            if (!orbotsActive && orbotsTabClicked) {
                menu.screen = new OrbotSkins(ballPicker, previous);
            }
            if (orbotsActive && upgradesTabClicked) {
                menu.screen = new OrbotUpgrades(ballPicker, previous);
            }
        }
    }
}

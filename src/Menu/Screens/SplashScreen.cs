/*
 * Shows a fixed sequence of logo splashes, each over a full-screen background for its own time,
 * and then switches to the Initial screen. The static constructor builds the list once. OnEnter
 * starts a coroutine that advances currentSplash through it, OnGUI draws whichever splash is
 * current, and OnExit stops the coroutine.
 */
using System.Collections.Generic;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using Asset = Data.Asset;

namespace Menu.Screens {
    public class SplashScreen : ScreenBase {
        public struct Splash {
            public readonly TextureDetails splash;
            public readonly Texture background;
            public readonly float timeS;

            public Splash(TextureDetails splash, Texture background, float timeS) {
                this.splash = splash;
                this.background = background;
                this.timeS = timeS;
            }
        }

        private static readonly List<Splash> splashScreens = new List<Splash>();
        private com.beltelor.TLPLib.Concurrent.Coroutine changer;
        /// <summary>
        /// Stays empty until the coroutine sets the first splash, so OnGUI draws nothing before
        /// then.
        /// </summary>
        private Option<Splash> currentSplash = F.none<Splash>();

        /// <summary>
        /// Each splash is half the screen height, with its width kept at a 1496:711 ratio, and is
        /// centred; a 1080-high screen gives 540 by about 1136. Shield devices show each splash for
        /// 2 seconds and others for 3, and only Shield or Android TV get a third splash on a white
        /// background.
        /// </summary>
        static SplashScreen() {
            var splashH = Screen.height * 0.5f;
            var splashW = splashH * 1496f / 711f;
            var position = new Rect(
                Screen.width / 2 - (splashW / 2),
                Screen.height / 2 - (splashH / 2),
                splashW, splashH
            );
            // The 64x64 fill textures are stretched to the full screen by DrawTexture.
            var black = new Texture2D(64, 64).tap(t => t.fill(Color.black));
            var showTimes = (Utils.Device.isShield ? 2 : 3);
            splashScreens.Add(new Splash(new TextureDetails(position, Asset.texture("splashscreen_tlp")), black, showTimes));
            splashScreens.Add(new Splash(new TextureDetails(position, Asset.texture("splashscreen_melvifen")), black, showTimes));
            if (Utils.Device.isShield || Utils.Device.isAndroidTv) {
                var white = new Texture2D(64, 64).tap(t => t.fill(Color.white));
                splashScreens.Add(new Splash(new TextureDetails(position, Asset.texture("splashscreen_nvidia")), white, showTimes));
            }
        }

        public SplashScreen(Menu menu) : base(menu) { }

        public override void OnEnter() {
            base.OnEnter();
            Initial.ensureInitialAssetsAreCreated();
            changer = menu.StartCoroutine(changeSplashEnumerator());
        }

        public override void OnExit(ScreenBase newScreen) {
            base.OnExit(newScreen);
            // Stopping the coroutine keeps it from switching to Initial after this screen has been
            // left.
            changer.stop();
        }

        public override void OnGUI() {
            base.OnGUI();
            currentSplash.each(splash => {
                GUI.DrawTexture(
                    new Rect(0,0 , Screen.width, Screen.height),
                    splash.background
                );
                GUI.DrawTexture(
                    splash.splash.position,
                    splash.splash.texture
                );
            });
        }

        public System.Collections.IEnumerator changeSplashEnumerator() {
            foreach (var splash in splashScreens) {
                currentSplash = F.some(splash);
                yield return new WaitForSeconds(splash.timeS);
            }

            // Reached only after the last splash's wait ends.
            menu.screen = new Initial(menu);
        }
    }
}

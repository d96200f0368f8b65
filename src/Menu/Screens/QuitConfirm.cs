/*
 * Yes/no popup that asks whether to quit. On entry it shows a quit interstitial once ads are
 * available. Yes quits the application, and No returns to the screen given at construction.
 */
using com.beltelor.TLPGame;
using Menu.Popups;
using Scripts.Menu;
using UnityEngine;

namespace Menu.Screens {
    public class QuitConfirm : YesNo {
        private readonly ScreenBase backTo;

        public QuitConfirm(Menu menu, ScreenBase backTo) : 
            base(menu, "Do you really want to quit?") {
            this.backTo = backTo;
        }

        public override void OnEnter() {
            base.OnEnter();
            TLPGame.instance.ads.onSuccess(ads =>
                ads.showQuitInterstitial()
            );
        }

        protected override void onYesPressed() {
            Application.Quit();
        }

        protected override void onNoPressed() {
            menu.screen = backTo;
        }
    }
}

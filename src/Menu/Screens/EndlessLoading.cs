/*
 * A loading screen that waits until its loading texture has been drawn, then adds three
 * endless-mode scenes, hides their tagged roots and switches to the given next screen.
 */
using com.beltelor.TLPLib.Concurrent;
using Data;

using UnityEngine;

namespace Menu.Screens
{
    class EndlessLoading : Loading
    {
        readonly ScreenBase next;
        private readonly EndlessGameMode egm;

        public EndlessLoading(Menu menu, ScreenBase next, EndlessGameMode egm) : base(menu, false) {
            this.next = next;
            // Time scale is reset to 1 so game time runs at normal speed once loading starts.
            Time.timeScale = 1f;
            this.egm = egm;
        }

        protected override void onLoadingTextureRendered() {
            Application.LoadLevelAdditive("EndlessPartsW1");
            Application.LoadLevelAdditive("EndlessPartsW2");
            Application.LoadLevelAdditive("EndlessPartsW3");

            // Additive level loads complete on the next frame, so the tagged roots are looked up
            // then. Every object found with the three tags is deactivated before the next screen
            // is shown.
            ASync.NextFrame(() => {
                GameObject[] roots1 = GameObject.FindGameObjectsWithTag(GeneralInfo.TAG_ENDLESS_W1);
                GameObject[] roots2 = GameObject.FindGameObjectsWithTag(GeneralInfo.TAG_ENDLESS_W2);
                GameObject[] roots3 = GameObject.FindGameObjectsWithTag(GeneralInfo.TAG_ENDLESS_W3);

                foreach(GameObject[] roots in new[] {roots1, roots2, roots3})
                foreach (GameObject root in roots)
                    root.SetActive(false);

                menu.screen = next;
            });
        }
    }   
}

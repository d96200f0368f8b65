/*
 * Leads back to the menu. Once the loading image has shown, it restores the menu skybox, ensures
 * the initial assets exist, cleans up and switches to next.
 */
using Data;
using UnityEngine;

namespace Menu.Screens {
	class MenuLoading: Loading {
		readonly ScreenBase next;

		public MenuLoading(Menu menu, ScreenBase next): base(menu, true) {
			this.next=next;
		}

		protected override void onLoadingTextureRendered() {
			base.onLoadingTextureRendered();
			Camera.main.GetComponent<Skybox>().material=Resources.Load<Material>("gridas1");
			Initial.ensureInitialAssetsAreCreated();
			cleanup();
			menu.screen=next;
		}
	}
}

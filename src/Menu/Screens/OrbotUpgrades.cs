/*
 * Upgrades view on the same Orbots base; it reuses the spinner it is given and hides the spinner's
 * buttons on entry.
 */
using UnityEngine;

namespace Menu.Screens {
	class OrbotUpgrades: Orbots {
		public new const string TITLE="Upgrades";
		//Constructor
		public OrbotUpgrades(GameObject ballPicker, ScreenBase previous) : base(TITLE, previous) {
			this.ballPicker=ballPicker;
		}

		//Overrides
		public override void OnEnter() {
			base.OnEnter();
			hideBallPickerButtons();
		}
	}
}

/*
 * On entry, moves the main camera 14 units along negative x from the menu origin and resets its
 * rotation to the origin rotation.
 */
using Scripts.Menu;
using Assets.Scripts.Menu;
using UnityEngine;

namespace Menu.Screens {
	public class MenuSelectScreen: ScreenWithParent {
		public MenuSelectScreen(ScreenBase previous): base(previous) { }

		public override void OnEnter() {
			base.OnEnter();
			Camera cam = Camera.main;
			cam.transform.position=Initial.cameraPosOrigin+new Vector3(-14, 0, 0);
			cam.transform.rotation=Initial.cameraRotOrigin;
		}
	}
}

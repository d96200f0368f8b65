/*
 * A screen with two side-by-side buttons, one opening campaign world selection and one opening
 * endless mode.
 */
using Menu.Popups;
using UnityEngine;

namespace Menu.Screens
{
	class ChooseMode : Scripts.Menu.ScreenWithParent
	{
		public ChooseMode(ScreenBase previous) : base(previous)
		{}

		public override void OnGUI()
		{
			base.OnGUI();
			// The two ifs are independent. The back button still works through
			// ScreenWithParent.Update.
			if (GUI.Button(rpRect(0.1f, 0.45f, 0.1f, 0.9f), "Campaign"))
			   menu.screen = new WorldSelection(this, 1);
			if (GUI.Button(rpRect(0.55f, 0.9f, 0.1f, 0.9f), GeneralInfo.LABEL_ENDLESS))
				menu.screen = new EndlessMenuScreen(this);
		}
	}
}

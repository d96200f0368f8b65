/*
 * An abstract yes/no popup. Subclasses supply both answers; clicks arrive through OnGUI and the
 * action or back buttons through Update. Both button textures are static and built together on the
 * first OnEnter.
 */
using System;
using UnityEngine;

using PopupScreenBase = Menu.PopupScreenBase;

namespace Menu.Popups
{
	public abstract class YesNo : PopupScreenBase
	{
		public static TextureDetails yesTexture;
		public static TextureDetails noTexture;

		protected YesNo(Menu menu, String text) : base(menu, text)
		{}

		public override void OnEnter()
		{
			base.OnEnter();
			// Only yesTexture is tested, since loadResources always sets both textures at once.
			if (yesTexture == null) loadResources();
		}

		protected abstract void onYesPressed();
		protected abstract void onNoPressed();

		public override void OnGUI()
		{
			base.OnGUI();
			if (yesTexture.button())
			{
				onYesPressed();
			}
			else if (noTexture.button())
			{
				onNoPressed();
			}
		}

		public override void Update()
		{
			base.Update();
			handleInput();
		}

		/// <summary>
		/// Action means yes and back means no. Yes is checked first if both are pressed.
		/// </summary>
		private void handleInput()
		{
			if (Utils.Controls.actionPressed)
			{
				onYesPressed();
			}
			else if (Utils.Controls.backPressed)
			{
				onNoPressed();
			}
		}

		/// <summary>
		/// The no and yes buttons sit either side of the centre with a gap of 0.015 of the screen
		/// height on each side. At height 720 that makes a 21.6-pixel gap, with no on the left.
		/// </summary>
		private static void loadResources()
		{
			noTexture = popupButtonTexture("no", new Rect(
				Screen.width / 2 - Screen.height * 0.015f - popupButtonWidth, popupButtonY, popupButtonWidth, popupButtonHeight
			));
			yesTexture = popupButtonTexture("yes", new Rect(
				Screen.width / 2 + Screen.height * 0.015f, popupButtonY, popupButtonWidth, popupButtonHeight
			));
		}
	}
}

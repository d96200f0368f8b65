/*
 * An acknowledge popup with one centred "ok" button. A click, the action button or the back button
 * all return to the screen that opened it.
 */
using System;
using UnityEngine;

namespace Menu.Popups
{
	public class Ok : PopupScreenBase
	{
		private readonly ScreenBase previous;
		/// <summary>
		/// Loaded lazily on the first OnEnter and shared by every instance.
		/// </summary>
		public static TextureDetails okTexture;

		public Ok(ScreenBase previousScreen, String text) : base(previousScreen.menu, text)
		{
			previous = previousScreen;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			if (okTexture == null) loadResources();
		}

		public override void OnGUI()
		{
			base.OnGUI();
			if (okTexture.button())
			{
				onOK();
			}
		}

		public override void Update()
		{
			base.Update();
			handleInput();
		}

		private void onOK()
		{
			menu.screen = previous;
		}

		/// <summary>
		/// Back counts the same as confirming here, so the popup can't be left any other way.
		/// </summary>
		private void handleInput()
		{
			if (Utils.Controls.actionPressed || Utils.Controls.backPressed)
			{
				onOK();
			}
		}

		private static void loadResources()
		{
			okTexture = popupButtonTexture("ok", 
				new Rect(Screen.width / 2 - popupButtonWidth / 2f, popupButtonY ,popupButtonWidth, popupButtonHeight)
			);
		}
	}
}

/*
 * A two-choice popup whose two button textures come from the caller, plus a shared cancel button.
 * Subclasses decide what the A and B choices do. Clicks are checked in OnGUI and controller
 * buttons in Update; each reaches the same handler. Cancel only returns to the screen given at
 * construction. Each check is an else-if, so at most one action fires per call.
 */
using System;
using UnityEngine;

namespace Menu.Popups
{
	public abstract class AB : PopupScreenBase
	{
		private readonly TextureDetails aTexture;
		private readonly TextureDetails bTexture;

		private readonly ScreenBase previous;

		/// <summary>
		/// Not read anywhere in this class.
		/// </summary>
		private static Rect aPosition;
		private static Rect bPosition;
		/// <summary>
		/// Shared by every instance and built once, when the first instance is constructed. Its
		/// position uses the screen size at that moment.
		/// </summary>
		private static TextureDetails backTexture;

		protected AB(String text, TextureDetails aTexture, TextureDetails bTexture, ScreenBase previous)
			: base(previous.menu, text)
		{
			this.aTexture = aTexture;
			this.bTexture = bTexture;
			this.previous = previous;
			if (backTexture == null) loadResources();
		}

		/// <summary>
		/// Runs on a click of aTexture or on controller X.
		/// </summary>
		protected abstract void onAPressed();
		protected abstract void onBPressed();

		public override void OnGUI()
		{
			base.OnGUI();
			if (aTexture.button())
			{
				onAPressed();
			}
			else if (bTexture.button())
			{
				onBPressed();
			}
			else if (backTexture.button())
			{
				goBack();
			}
		}

		public override void Update()
		{
			base.Update();
			handleInput();
		}

		/// <summary>
		/// X wins over Y, and Y wins over back, when several are pressed in the same frame.
		/// </summary>
		private void handleInput()
		{
			if (Utils.Controls.btnX)
			{
				onAPressed();
			}
			else if (Utils.Controls.btnY)
			{
				onBPressed();
			}
			else if (Utils.Controls.backPressed)
			{
				goBack();
			}
		}

		private void goBack()
		{
			menu.screen = previous;
		}

		/// <summary>
		/// Puts the cancel button one and a half button widths plus a gap left of centre. With
		/// width 1280, height 720 and button width 200, that is 640 - 300 - 21.6 = 318.4.
		/// </summary>
		private static void loadResources()
		{
			backTexture = popupButtonTexture("cancel", new Rect(
				Screen.width / 2 - popupButtonWidth * 3f / 2f - Screen.height * 0.03f, popupButtonY, popupButtonWidth, popupButtonHeight
			));
		}
	}
}

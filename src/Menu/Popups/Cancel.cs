/*
 * A one-button popup that runs an optional callback and then returns to the screen that opened it.
 * A click, the action button and the back button all take this same path.
 */
using System;
using UnityEngine;

namespace Menu.Popups
{
	public class Cancel : PopupScreenBase
	{
		private readonly ScreenBase previous;
		/// <summary>
		/// Built on the first OnEnter of any instance and then shared by all, so its rectangle
		/// keeps the screen size of that moment.
		/// </summary>
		public static TextureDetails cancelTexture;

		private Action onCancelAction;
		public Cancel(ScreenBase previousScreen, String text, Action onCancelAction) : base(previousScreen.menu, text)
		{
			this.onCancelAction = onCancelAction;
			previous = previousScreen;
		}

		public override void OnEnter()
		{
			base.OnEnter();
			if (cancelTexture == null) loadResources();
		}

		public override void OnGUI()
		{
			base.OnGUI();
			if (cancelTexture.button())
			{
				onCancel();
			}
		}

		public override void Update()
		{
			base.Update();
			handleInput();
		}

		/// <summary>
		/// The callback runs before the screen switch, so it still sees this popup as the current
		/// screen. A null callback only skips that step.
		/// </summary>
		private void onCancel()
		{
			if (onCancelAction != null) onCancelAction();

			menu.screen = previous;
		}

		private void handleInput()
		{
			if (Utils.Controls.actionPressed  || Utils.Controls.backPressed)
			{
				onCancel();
			}
		}

		/// <summary>
		/// Centres the button horizontally, where x is half the screen width minus half a button
		/// width.
		/// </summary>
		private static void loadResources()
		{
			cancelTexture = popupButtonTexture("cancel", 
				new Rect(Screen.width / 2 - popupButtonWidth / 2f, popupButtonY ,popupButtonWidth, popupButtonHeight)
			);
		}
	}
}

/*
 * A screen that remembers the screen that opened it and goes back to it on the back button, either
 * at once or after a delay.
 */
using System.Collections;
using Menu;
using UnityEngine;

namespace Scripts.Menu
{
	public class ScreenWithParent : ScreenBase
	{
		public readonly ScreenBase previous;

		public ScreenWithParent(ScreenBase previous) : base(previous.menu)
		{
			this.previous = previous;
		}

		public override void Update()
		{
			base.Update();
			if (global::Utils.Controls.backPressed)
			{
				goBack();
			}
		}


		public virtual void goBack()
		{
			menu.screen = previous;
		}

		/// <summary>
		/// The coroutine runs on the menu object, not the screen. It still fires after the menu has
		/// moved to another screen.
		/// </summary>
		public void goBack(float delay)
		{
			menu.StartCoroutine(goBackCoroutine(delay));
		}

		IEnumerator goBackCoroutine(float delay)
		{
			// WaitForSeconds uses scaled time, so a time scale of zero holds off the return.
			yield return new WaitForSeconds(delay);
			goBack();
		}
	}
}

/*
 * The base for menu screens, with empty lifecycle hooks that the Menu drives. Entering a screen
 * reports it to analytics, and two helpers build rectangles from fractions of the screen.
 */
using com.beltelor.TLPLib.Utilities;
using UnityEngine;

namespace Menu
{
	public abstract class ScreenBase
	{
		public enum CameraMoveDirection { Left, Right }

		public readonly Menu menu;

		protected ScreenBase(Menu menu)
		{
			this.menu = menu;
		}

		/// <summary>
		/// Overrides must call base.OnEnter, or the analytics report is skipped.
		/// </summary>
		public virtual void OnEnter()
		{
			Analytics.instance.get.design.screenEntered(this);
		}
		public virtual void OnExit(ScreenBase newScreen)
		{}

		public virtual void Update()
		{}
		public virtual void FixedUpdate()
		{}
		public virtual void OnGUI()
		{}

		/// <summary>
		/// Forwards to RectUtils.percent with the arguments unchanged.
		/// </summary>
		protected static Rect rRect(float left, float top, float width, float height)
		{
			return RectUtils.percent(left, top, width, height);
		}

		/// <summary>
		/// Takes start and end fractions per axis rather than a width and height.
		/// </summary>
		protected static Rect rpRect(float left, float leftEnd, float top, float topEnd)
		{
			return RectUtils.relPercent(left, leftEnd, top, topEnd);
		}
	}
}

using Menu;
using Menu.Popups;

namespace Highscores.Generic {
/**
* Screen for highscores if they are unavailable. 
*/
	class Screen : Ok {
		/// <summary>
		/// Popup shown in place of high scores when they are unavailable.
		/// </summary>
		public Screen(ScreenBase previousScreen)
			: base(previousScreen, "High scores coming soon!") {
		}
	}
}

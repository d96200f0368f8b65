/*
 * Yes/no popup for missing coins, with text such as "You need 50 more coins to unlock this orbot."
 * Yes opens BuyCoins built with the caller; No returns straight to the caller.
 */
using Menu.Popups;

namespace Menu.Screens {
	class NotEnoughCoinsPopup : YesNo {
		readonly ScreenBase previous;

		public NotEnoughCoinsPopup(ScreenBase previous, int neededCoins, string actionText) : base(previous.menu, $"You need {neededCoins} more coins to {actionText}.\n\nWould you like to buy some?") {
			this.previous=previous;
		}

		public static PopupScreenBase getCorrectPopup(ScreenBase previous, int neededCoins, string actionText) {
			return new NotEnoughCoinsPopup(previous, neededCoins, actionText);
		}

		protected override void onYesPressed() {
			menu.screen=new BuyCoins(previous);
		}

		protected override void onNoPressed() {
			menu.screen=previous;
		}
	}
}

/*
 * Confirmation popup for unlocking a level with coins. The private constructor is reached only
 * through apply, which compares the player's coins with the world's price. With enough coins it
 * returns this popup; otherwise it logs an analytics event and returns a not-enough-coins popup
 * for the shortfall. Yes logs success, unlocks the level and takes the coins; No logs the cancel.
 * Both return to the LevelSelection screen.
 */
using Menu.Popups;
using Scripts.Menu;

namespace Menu.Screens {
    public class SkipLevelConfirm : YesNo {
        private readonly int world;
        private readonly int level;
        private readonly int coins;
        private readonly LevelSelection previous;

        private SkipLevelConfirm(int world, int level, int coins, string text, LevelSelection previous) :
            base(previous.menu, text) {
            this.world = world;
            this.level = level;
            this.coins = coins;
            this.previous = previous;
        }

         public static PopupScreenBase apply(Menu menu, int world, int level, LevelSelection previous) {
            var totalCoins = GeneralInfo.totalCoins;
            // The price is looked up per world, not per level. With 30 coins and a price of 50,
            // the shortfall passed on is 20.
            var coinsForLevel = GeneralInfo.COINS_FOR_UNLOCK[world];
            if (totalCoins >= coinsForLevel) {
                return new SkipLevelConfirm(world, level, coinsForLevel, getText(coinsForLevel), previous);
            } else {
                Analytics.instance.get.design.unlockLevelBuyZetiumPopup(world, level);
                return NotEnoughCoinsPopup.getCorrectPopup(previous, coinsForLevel - totalCoins, "unlock this level");
            }
        }

        private static string getText(int coinsForUnlock) {
            return string.Format("Do you want to spend {0} coins to unlock this level?", coinsForUnlock);
        }

        protected override void onYesPressed() {
            Analytics.instance.get.design.unlockLevelSuccess(world, level);
            GeneralInfo.unlockLevel(world, level);
            // The amount taken is the price captured when apply created this popup.
            GeneralInfo.totalCoins -= coins;
            goBack();
        }

        protected override void onNoPressed() {
            Analytics.instance.get.design.unlockLevelCancel(world, level);
            goBack();
        }

        private void goBack() {
            menu.screen = previous;
        }
    }
}

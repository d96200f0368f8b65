/*
 * Lets the player page through the worlds with left and right or the on-screen arrows, and enter
 * an unlocked one, which opens LevelSelection for that world and player count. The rects and
 * textures are static, built once in the static constructor from MenuAssets and the screen size at
 * that moment. showWorld caches the shown world's unlock flag and star total, which Update and
 * OnGUI both read. CommonGUI supplies the back, high-score and achievement buttons, and while its
 * top menu is active Update ignores world input.
 */
using UnityEngine;
using Utils;
using Asset = Data.Asset;

namespace Menu.Screens {
    /// <summary>
    /// Shows the worlds one at a time, from 0 to the bonus world, with their names and star totals.
    /// A locked world says what unlocks it and can't be entered.
    /// </summary>
    public class WorldSelection : MenuSelectScreen {
        /// <summary>
        /// One slot per world from 0 to the bonus world, so BONUS_WORLD_INDEX itself is a valid
        /// index.
        /// </summary>
        static readonly Texture[] worldTextures = new Texture[GeneralInfo.BONUS_WORLD_INDEX + 1];
        static readonly TextureDetails arrowLeft, arrowRight, locked, star;
        static readonly Rect worldRect, starsRect, unlockTextRect;

        /// <summary>
        /// Passed unchanged to LevelSelection.
        /// </summary>
        readonly int players;
        readonly CommonGUI commonGui;
        /// <summary>
        /// showWorld sets these three together, and OnGUI reads the cached values instead of asking
        /// GeneralInfo each frame.
        /// </summary>
        int world;
        bool unlocked;
        int stars;

        public WorldSelection(ScreenBase previous, int players) : base(previous) {
            this.players = players;
            commonGui = new CommonGUI(this, CommonGUI.Options.Builder.apply()
                .withBack(goBack)
                .withHighScore(() => { menu.screen = ShowHighscores.apply(this); })
                .withAchievements(() => Highscores.Highscores.Instance.showAchievements())
                .build());
        }

        /// <summary>
        /// The picture sits under the screen label's rect, with the arrows beside it and the star
        /// total under it.
        /// </summary>
        static WorldSelection() {
            var assets = MenuAssets.Instance;
            // Centred horizontally; with a screen width of 1280 and a worldWidth of 400, x is 440.
            worldRect = new Rect(Screen.width / 2 - assets.worldWidth / 2, assets.textRect.yMax + assets.spacing / 4, assets.worldWidth, assets.worldHeight);
            for (var i = 0; i < worldTextures.Length; i++) {
                worldTextures[i] = Resources.Load("Textures/UI/world_" + i) as Texture;
            }

            var arrowHeight = assets.worldHeight * 0.3f;
            var arrowWidth = arrowHeight / 2;
            // With a worldHeight of 300 the arrows are 90 high and 45 wide, and centred vertically
            // on the picture.
            var arrowY = worldRect.center.y - arrowHeight / 2;
            arrowLeft = new TextureDetails(new Rect(worldRect.xMin - assets.spacing - arrowWidth, arrowY, arrowWidth, arrowHeight),
                                           Resources.Load("Textures/UI/arrow_left") as Texture);
            arrowRight = new TextureDetails(new Rect(worldRect.xMax + assets.spacing, arrowY, arrowWidth, arrowHeight),
                                            Resources.Load("Textures/UI/arrow_right") as Texture);

            // The lock keeps its 243:349 aspect ratio.
            var lockHeight = assets.worldHeight * 0.5f;
            // With a worldHeight of 300: lockHeight is 150, lockWidth is 150*243/349 ≈ 104.4, and
            // the lock sits centred, 30 below the picture's top.
            var lockWidth = lockHeight * 243 / 349;
            locked = new TextureDetails(new Rect(worldRect.center.x - lockWidth / 2, worldRect.y + assets.worldHeight * 0.1f, lockWidth, lockHeight),
                                        Resources.Load("locked") as Texture);
            // Spans 60% to 95% of the picture's height, starting just where the lock, which covers
            // 10% to 60%, ends.
            unlockTextRect = new Rect(worldRect.x, worldRect.y + assets.worldHeight * 0.6f, worldRect.width, assets.worldHeight * 0.35f);

            var starSize = Screen.height * 0.05f;
            // At a screen height of 720, starSize is 36; the icon covers centre-72 to centre-36
            // and the total's text starts at centre-28.8, so the two sit side by side under the
            // picture.
            star = new TextureDetails(new Rect(worldRect.center.x - starSize * 2, worldRect.yMax, starSize, starSize), Resources.Load<Texture>("star"));
            starsRect = new Rect(worldRect.center.x - starSize * 0.8f, worldRect.yMax, starSize * 4, starSize);
        }

        /// <summary>
        /// Opens on the last selected world; after the bonus world's last level selectedWorld has
        /// moved past it, so it stops at the bonus world.
        /// </summary>
        public override void OnEnter() {
            base.OnEnter();
            commonGui.OnEnter();
            showWorld(Mathf.Min(GeneralInfo.selectedWorld, GeneralInfo.BONUS_WORLD_INDEX));
        }

        void showWorld(int world) {
            this.world = world;
            unlocked = GeneralInfo.worldUnlocked(world);
            stars = GeneralInfo.getTotalStars(world);
        }

        public override void Update() {
            base.Update();
            commonGui.Update();
            if (commonGui.topMenuActive) return;
            // Left wins over right in the same frame, and action is checked as well, so a move and
            // an entry can happen together, entering the newly shown world.
            if (Controls.genericLeftPressed) moveLeft();
            else if (Controls.genericRightPressed) moveRight();
            if (Controls.actionPressed) openWorld();
        }

        void moveLeft() {
            // At world 0 nothing changes, and the cached state stays as it was.
            if (world > 0) showWorld(world - 1);
        }

        void moveRight() {
            if (world < GeneralInfo.BONUS_WORLD_INDEX) showWorld(world + 1);
        }

        void openWorld() {
            // A locked world ignores both action and click.
            if (unlocked) menu.screen = new LevelSelection(this, world, players);
        }

        public override void OnGUI() {
            base.OnGUI();
            commonGui.OnGUI();
            commonGui.mainContentStart();

            OGUI.DrawOutline(MenuAssets.Instance.textRect, GeneralInfo.getWorldName(world), MenuAssets.Instance.lblStyle, Color.black);
            if (OGUI.button(worldRect, worldTextures[world], ScaleMode.ScaleToFit)) openWorld();
            if (unlocked) {
                star.texture();
                // Three stars per level; with a LEVEL_PER_WORLD_COUNT of 10 this shows "n / 30".
                OGUI.DrawOutline(starsRect, stars + " / " + GeneralInfo.LEVEL_PER_WORLD_COUNT * 3, MenuAssets.Instance.lblLargerStyle, Color.black);
            }
            else {
                locked.texture();
                OGUI.DrawOutline(unlockTextRect, unlockText(world), MenuAssets.Instance.lblStyle, Color.black);
            }
            // An arrow is drawn only when a world lies that way, the same bounds moveLeft and
            // moveRight keep.
            if (world > 0 && arrowLeft.button()) moveLeft();
            if (world < GeneralInfo.BONUS_WORLD_INDEX && arrowRight.button()) moveRight();

            commonGui.mainContentEnd();
            // Drawn after mainContentEnd, outside the main content area.
            Asset.gpMoveAndSelectInfo.each(v => v.texture());
        }

        /// <summary>
        /// Follows GeneralInfo.checkWorldUnlock: the bonus world needs starred levels in worlds 1 to
        /// 5, every other locked world in the world that unlocks it.
        /// </summary>
        static string unlockText(int world) {
            // The bonus world names worlds 1 and 5; any other world names the world returned by
            // worldThatUnlocks.
            if (world == GeneralInfo.BONUS_WORLD_INDEX)
                return $"Get stars in {GeneralInfo.LEVELS_TO_UNLOCK_NEXT_WORLD} levels of every world\nfrom {GeneralInfo.getWorldName(1)} to {GeneralInfo.getWorldName(5)} to unlock";
            return $"Get stars in {GeneralInfo.LEVELS_TO_UNLOCK_NEXT_WORLD} levels\nof {GeneralInfo.getWorldName(GeneralInfo.worldThatUnlocks(world))} to unlock";
        }
    }
}

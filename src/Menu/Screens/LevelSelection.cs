/*
 * Shows the level grid of one world and starts the chosen level or offers to unlock it. For each
 * 1-based level it caches the star count, unlock state and played flag, and picks a preview
 * texture from them; invalidateCaches reruns both steps each time the screen is entered again.
 * Each OnGUI pass draws 3 rows of 5 buttons. Star overlays, the selection frame and "new" badges
 * are drawn on top, and the first locked level is marked as the one that can be unlocked.
 * Controller or keyboard input moves a wrapping selection and clicks the selected level.
 */
using com.beltelor.TLPGame;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using Data;
using Highscores;
using Menu.Popups;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Menu.Screens {
  public class LevelSelection : MenuSelectScreen {
    private readonly int world;
    private readonly int players;
    /// <summary>
    /// The per-level arrays hold one slot more than the level count, so index 0 stays unused and a
    /// level number can be used as the index directly.
    /// </summary>
    private readonly Texture[] levelTextures = new Texture[31];
    private readonly int[] cachedStars = new int[GeneralInfo.LEVEL_PER_WORLD_COUNT + 1];
    private readonly bool[] levelsUnlocked = new bool[GeneralInfo.LEVEL_PER_WORLD_COUNT + 1];
    private readonly bool[] levelsPlayed = new bool[GeneralInfo.LEVEL_PER_WORLD_COUNT + 1];
    /// <summary>
    /// The selected level number is 1-based, as read by drawing and by controller clicks.
    /// </summary>
    private int gsSelectedLevel = 1;
    /// <summary>
    /// Indexed by star count from 0 to 3; these are loaded once and shared by all instances.
    /// </summary>
    private static readonly Texture[] completedTextures = new Texture[4];
    private static Texture completeLocked, completeUnlock, lvlSelect, newIndicator;
    private readonly CommonGUI commonGui;
    private bool lockedPainted;
    /// <summary>
    /// Set during each draw pass to the first level that is not unlocked; only this level responds
    /// to a click while locked.
    /// </summary>
    private int lockedLvl;

    public LevelSelection(ScreenBase previous, int world, int players) : base(previous) {
      this.world = world;
      this.players = players;
      commonGui = new CommonGUI(
        this, CommonGUI.Options.Builder.apply()
        .withBack(goBack)
        .withHighScore(() => { menu.screen = ShowHighscores.apply(world, this); })
        .withAchievements(() => Highscores.Highscores.Instance.showAchievements())
        .withScreenLabel(GeneralInfo.getWorldName(world))
        .build());
      GeneralInfo.selectedWorld = world;
      invalidateCaches();
      // The static textures are loaded by the first instance only, with lvlSelect used as the
      // loaded marker.
      if (lvlSelect == null) loadResources();
    }

    public override void OnEnter() {
      base.OnEnter();
      commonGui.OnEnter();
      Camera.main.transform.position = Initial.cameraPosOrigin + new Vector3(-14, 0, 0);
      // Reruns the cache on every entry so stars and unlocks reflect any level just played.
      invalidateCaches();
    }

    public override void OnGUI() {
      base.OnGUI();
      commonGui.OnGUI();
      commonGui.mainContentStart();
      // Reset every pass so that createLevels can find the first locked level again from scratch.
      lockedPainted = false;
      createLevels();
      commonGui.mainContentEnd();

      Data.Asset.gpMoveAndSelectInfo.each(v => v.texture());
    }

    public override void Update() {
      base.Update();
      commonGui.Update();
      if (!commonGui.topMenuActive) {
        handleControllerInput();
      }
    }

    public void invalidateCaches() {
      cacheData();
      preloadLevelAssets();
    }

    private void cacheData() {
      var levelCount = LevelInfo.getLevelCount(world);
      for (var level = 1; level <= levelCount; level++) {
        cachedStars[level] = GeneralInfo.getStars(world, level);
        levelsUnlocked[level] = GeneralInfo.getUnlocked(world, level);
        // Played state is checked against a one-player level mode, whatever player count the
        // screen uses.
        levelsPlayed[level] = GeneralInfo.playedLevel(new Data.LevelGameMode(1, world, level, 0));
      }
    }

    private void preloadLevelAssets() {
      var levelCount = LevelInfo.getLevelCount(world);
      for (var level = 1; level <= levelCount; level++) {
        // Needs cacheData to run first; unlocked levels with stars get "open", unlocked ones with
        // none get "closed", and locked ones get "disabled", so level 7 unlocked with 2 stars
        // loads "Levels/level07_open".
        var path =
          $"Levels/level{level:D2}_{(levelsUnlocked[level] ? cachedStars[level] > 0 ? "open" : "closed" : "disabled")}";
        levelTextures[level] = Resources.Load(path) as Texture;
      }
    }

    private void loadResources() {
      for (var i = 0; i < completedTextures.Length; i++) {
        completedTextures[i] = Resources.Load($"Textures/UI/complete_{i}") as Texture;
      }

      completeLocked = Resources.Load("Textures/UI/complete_disabled") as Texture;
      completeUnlock = Resources.Load("Textures/UI/complete_unlock") as Texture;
      lvlSelect = Resources.Load("lvlSelect") as Texture;
      newIndicator = Resources.Load("new") as Texture;
    }

    private void createLevels() {
      // When the last level is unlocked, no unlockable level is marked.
      if (levelsUnlocked[GeneralInfo.LEVEL_PER_WORLD_COUNT])
        lockedPainted = true;
      var rect = new Rect(0, MenuAssets.Instance.lvlFH * 1.9f, MenuAssets.Instance.lvlFW, MenuAssets.Instance.lvlFH);
      // Offsets the first column left from the screen centre by about 2.75 tile widths plus the
      // spacing, so the 5 columns sit around the middle.
      var rowStartX = Screen.width / 2 - MenuAssets.Instance.spacing - 2.75f * MenuAssets.Instance.lvlFW;
      const int columns = 5;
      const int rows = 3;

      for (var i = 0; i < rows; i++) {
        rect.x = rowStartX;
        // Row i covers levels 5i+1 to 5i+5, so the grid shows levels 1 to 15.
        for (var j = 1 + i * columns; j < columns + 1 + i * columns; j++) {
          if (!lockedPainted && !levelsUnlocked[j])
            lockedLvl = j;
          drawLevelButton(rect, j, true);
          if (gsSelectedLevel == j || (gsSelectedLevel > 0 && gsSelectedLevel + GeneralInfo.LEVEL_PER_WORLD_COUNT == j))
            drawSelectedLevel(rect);
          if (isLevelNew(j))
            drawNewIndicator(rect);

          // After the first locked level is drawn with the unlock overlay, the flag stops later
          // locked levels from getting it too.
          if (!lockedPainted && !levelsUnlocked[j])
            lockedPainted = true;
          rect.x += MenuAssets.Instance.spacing / 2 + MenuAssets.Instance.lvlFW * 1.1f;
        }
        rect.y += MenuAssets.Instance.spacing / 2 + MenuAssets.Instance.lvlFH * 1.1f;
      }
    }

    private bool isLevelNew(int idx) => levelsUnlocked[idx] && !levelsPlayed[idx];

    private void drawNewIndicator(Rect rect) {
      rect.height = Screen.height * 0.03f;
      // Keeps the badge's 128:50 aspect; on a screen 1000 pixels high it is 30 by 76.8, at the
      // tile's top-left corner.
      rect.width = rect.height * 128f / 50f;
      GUI.DrawTexture(rect, newIndicator);
    }

    private void levelClicked(int level) {
      // Extra lives scale with players: the current robot's count times the player count.
      var gm = new Data.LevelGameMode(players, world, level, GeneralInfo.extraLivesForCurrentRobot * players);
      if (levelsUnlocked[level]) {
        GeneralInfo.resetTutors();
        menu.screen = new RegularLoading(
          menu, gr => new LevelStart(this, gr, gm),
          new Data.SceneLoadPreset(gm.players, gm.world, Utils.LevelState.getSceneName(world, level))
        );
      } else if (level == lockedLvl) {
        Analytics.instance.get.design.unlockLevelClicked(world, level);
        menu.screen = SkipLevelConfirm.apply(menu, world, level, this);
      }
    }

    private void drawLevelButton(Rect rect, int idx, bool allowUnlocking) {
      // Only the preview button starts a click; the overlay drawn next is also a button, but its
      // result is ignored.
      if (OGUI.button(rect, levelTextures[idx], ScaleMode.ScaleToFit))
        levelClicked(idx);
      OGUI.button(rect, currentLevelTexture(idx, allowUnlocking), ScaleMode.ScaleToFit);
    }

    private Texture currentLevelTexture(int idx, bool allowUnlocking) {
      var stars = cachedStars[idx];
      // Star counts outside 0 to 3 have no texture, so they throw instead of indexing past the
      // array.
      if (stars < 0 || stars >= completedTextures.Length)
        throw new System.ArgumentOutOfRangeException($"Unknown level of stars for level {idx}: {stars}");
      // A zero-star level uses the plain frame if unlocked; if locked, it gets the unlock overlay
      // only while it is the first locked level in the draw pass.
      if (stars == 0)
        return levelsUnlocked[idx]
          ? completedTextures[0]
          : allowUnlocking && !lockedPainted ? completeUnlock : completeLocked;
      return completedTextures[stars];
    }

    private void drawSelectedLevel(Rect levelBase) {
      // The frame is drawn only on desktop or with a controller, the platforms where the selection
      // can be moved.
      if (!Utils.Device.isDesktop && !Utils.Device.hasController) return;
      const float ratio = 1.34466f;

      // The frame is 1.34466 times the tile's height and centred on it vertically, so a 100-pixel
      // tile gets a frame about 134 pixels high, starting about 17 pixels higher.
      var height = levelBase.height * ratio;
      var rect = new Rect(levelBase.x, levelBase.y + levelBase.height / 2 - height / 2, levelBase.width, height);
      GUI.DrawTexture(rect, lvlSelect);
    }

    private void handleControllerInput() {
      handleGamestickDPad();
      if (Utils.Controls.actionPressed) {
        levelClicked(gsSelectedLevel);
      }
    }

    private void handleGamestickDPad() {
      // Works 0-based so that wrapping is plain modulo arithmetic; up and down move by 5, one grid
      // row.
      var newPos = gsSelectedLevel - 1;
      if (Utils.Controls.genericLeftPressed) newPos--;
      if (Utils.Controls.genericRightPressed) newPos++;
      if (Utils.Controls.genericUpPressed) newPos -= 5;
      if (Utils.Controls.genericDownPressed) newPos += 5;
      newPos %= GeneralInfo.LEVEL_PER_WORLD_COUNT;
      // C# % keeps the sign, so moving left from level 1 gives -1, and adding the count wraps it
      // to the last level.
      if (newPos < 0) newPos += GeneralInfo.LEVEL_PER_WORLD_COUNT;
      gsSelectedLevel = newPos + 1;
    }

    public void nextWorldUnlocked() {
      string message;
      // The bonus world gets a closing message; every other world points to the next one by index.
      if (world == GeneralInfo.BONUS_WORLD_INDEX)
        message = $"Congratulations!\n\nYou have finished {GeneralInfo.getWorldName(world)} world!";
      else
        message = $"Congratulations! You have completed {GeneralInfo.getWorldName(world)} world. Now try {GeneralInfo.getWorldName(world + 1)} world!";
      menu.screen = new MenuLoading(menu, new Ok(previous, message));
    }
  }
}

/*
 * Shows the pre-level screen with time frozen, records the level as played, and settles which
 * controls apply. Tilt is offered only to a single player on a touch device without a gamepad. It
 * blinks a start prompt and waits for a key, for a tilt or touch button, or for the pause action.
 * Then it replaces itself with LevelRun, which takes over the same game resources. Leaving for any
 * screen that is not a running screen frees the loaded orbots.
 */
using com.beltelor.TLPLib.Functional.Matching;
using Data;
using UnityEngine;
using Utils;

namespace Menu.Screens {
  class LevelStart : global::Menu.InGameScreen {
    private TextureDetails tiltTexture;
    private TextureDetails touchTexture;
    private float startTime;
    private readonly bool startImmediatelly;
    private readonly bool canUseTiltControls;
    private readonly InGameRunningScreen.GameResources gameResources;

    public LevelStart(
      ScreenBase previous, InGameRunningScreen.GameResources gameResources,
      GameMode gameMode
    ) : base(previous, gameMode, false, true, false) {
      // Game time stays frozen until LevelRun sets the time scale back to 1.
      Time.timeScale = 0f;
      this.gameResources = gameResources;
      canUseTiltControls = gameMode.players == 1;
      gameMode.resetLives();
      gameMode.levelGM.each(Utils.LevelState.refreshInfo);
      // The first-open check must come before setPlayedLevel, which would otherwise make every
      // visit look repeated.
      if (!GeneralInfo.playedLevel(gameMode)) {
        Analytics.instance.get.design.levelOpenedFirstTime(gameMode);
      }
      GeneralInfo.setPlayedLevel(gameMode);
      // Multiplayer cannot use tilt, so a saved tilt choice falls back to touch.
      if (!canUseTiltControls && GeneralInfo.controls == Controls.Kind.Tilt) GeneralInfo.controls = Controls.Kind.Touch;
    }

    public LevelStart(ScreenBase previous, InGameRunningScreen.GameResources gameResources,
      GameMode gameMode, Controls.Kind controls) : this(previous, gameResources, gameMode) {
      // Runs after the main constructor, so the chosen controls override its tilt fallback, and
      // Update starts the level on its first frame.
      GeneralInfo.controls = controls;
      startImmediatelly = true;
    }

    public override void OnExit(ScreenBase newScreen) {
      base.OnExit(newScreen);
      // A running screen takes over the orbots, so they are cleaned up only when the level is
      // abandoned.
      if (!(newScreen is InGameRunningScreen)) RegularLoading.cleanupResources(gameResources.orbots);
    }

    public override void OnGUI() {
      base.OnGUI();
      OGUI.DrawOutline(
        com.beltelor.TLPLib.Utilities.RectUtils.percent(0, 0, 1, 1),
        Match.match(gameMode).returning<string>()
        .when<LevelGameMode>(lgm => GeneralInfo.getWorldName(lgm.world) + " Level " + lgm.level)
        .when<EndlessGameMode>(_ => GeneralInfo.LABEL_ENDLESS).get(), pausedStyle, Color.black
      );

      // Toggles every half second of real time, so the prompt blinks even with the time scale at
      // 0.
      if (Mathf.FloorToInt(Time.realtimeSinceStartup * 2) % 2 == 0) {
        OGUI.DrawOutline(
          com.beltelor.TLPLib.Utilities.RectUtils.percent(0, 0.62f, 1, 0.38f),
          Device.isDesktop
            ? "Press any key to roll!"
            : Device.hasController ? "Press A to roll!"
            : canUseTiltControls ? "Choose controls to start!" : "Touch screen to start!",
          MenuAssets.Instance.lblStyle, Color.black
        );
      }

      if (canUseTiltControls && !Device.gamepad && !Device.isDesktop) {
        drawControlsSwitcher();
      }
    }

    private void drawControlsSwitcher() {
      // The buttons are built lazily on first draw, then kept; each is 38% of the screen height
      // tall at a 512:330 aspect, with tilt centred at one quarter and touch at three quarters of
      // the width.
      if (touchTexture == null) {
        var height = Screen.height * 0.38f;
        var width = height * 512 / 330;
        touchTexture = new TextureDetails(
          new Rect(Screen.width * 3 / 4 - width / 2, height, width, height),
          Resources.Load("buttons/touch_button") as Texture
        );
        tiltTexture = new TextureDetails(
          new Rect(Screen.width / 4 - width / 2, height, width, height),
          Resources.Load("buttons/tilt_button") as Texture
        );
      }

      if (tiltTexture.button()) {
        GeneralInfo.controls = Controls.Kind.Tilt;
        startLevel();
      }

      if (touchTexture.button()) {
        GeneralInfo.controls = Controls.Kind.Touch;
        startLevel();
      }
    }

    public override void Update() {
      if (startImmediatelly) {
        startLevel();
        return;
      }

      // A start time of 0 means no start is pending; a key press schedules one 0.1 seconds of real
      // time ahead, since game time is frozen. Single-player touch play only starts from the
      // buttons.
      if (startTime > 0 && startTime < Time.realtimeSinceStartup) {
        startLevel();
      } else if (Device.isDesktop || Device.gamepad || !canUseTiltControls) {
        if (Controls.anyKeyPressed)
          startTime = Time.realtimeSinceStartup + 0.1f;
      }

      base.Update();
    }

    /// <summary>
    /// Pausing here does not pause; it starts the level.
    /// </summary>
    protected override void pauseAction() { startLevel(); }

    private void startLevel() { menu.screen = new LevelRun(previous, gameResources, gameMode); }
  }
}

/*
 * Runs the playing phase of a level or endless game: it restarts game time, starts the orbots
 * rolling, and keeps the shared level timer moving while any orbot is still playing. In endless
 * mode each score board that arrives gets a beater fed from the level timer, and it shows a card
 * when a score is beaten. The static onLose handler decides whether a lost orbot respawns at the
 * cost of an extra life, and it also controls the teleport icon. On desktop, per-player control
 * hints fade in and out. When no orbot is left playing, the screen moves to the win or lose
 * screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Functional.Matching;
using com.beltelor.TLPLib.Reactive;
using com.beltelor.TLPLib.Utilities;
using com.beltelor.TLPGame;
using com.beltelor.TLPLib.Logger;
using Utils.Facebook;
using GameObject = UnityEngine.GameObject;
using Math = System.Math;
using Object = UnityEngine.Object;
using Texture = UnityEngine.Texture;

namespace Menu.Screens {
  public class LevelRun : InGameRunningScreen {
    /// <summary>
    /// Layout is fixed once, from the screen size at static init. For a screen 1000 pixels high,
    /// the icon is 150 by 100, starts 180 pixels from the right edge, and sits 150 pixels down, or
    /// 160 on a gamepad.
    /// </summary>
    public static readonly Texture teleportTexture = Data.Asset.texture("teleportIcon");
    public static readonly UnityEngine.Rect teleportRect =
      new UnityEngine.Rect(
        UnityEngine.Screen.width - (UnityEngine.Screen.height * 0.18f),
        UnityEngine.Screen.height * (Utils.Device.gamepad ? 0.16f : 0.15f), UnityEngine.Screen.height * 0.15f,
        UnityEngine.Screen.height * 0.1f);

    /// <summary>
    /// Keyed by controlsTextureKey and filled only on desktop by the static constructor, which is
    /// the only platform where drawDesktopControls reads it.
    /// </summary>
    public static readonly IDictionary<int, TextureDetails> controlsTextures = new Dictionary<int, TextureDetails>();
    public static UnityEngine.GUIStyle fontStyle = MenuAssets.Instance.getFontStyle(UnityEngine.TextAnchor.LowerRight);
    /// <summary>
    /// Static, so it is shared by every run; when none, no respawns are offered and the teleport
    /// icon is hidden.
    /// </summary>
    public static Option<OnLoseHandler> onLose = F.none<OnLoseHandler>();

    public readonly bool canDie;
    private readonly IRxVal<string> extraLivesStr;
    private Option<ISubscription> scoresSubscription = F.none<ISubscription>();

    private float enterTime;

    public LevelRun(
      ScreenBase previous, InGameRunningScreen.GameResources gameResources,
      Data.GameMode gameMode
    ) : base(previous, gameMode, gameResources, true, false, false) {
      // Cleared so that a handler left over from an earlier run cannot grant respawns in this one.
      onLose = F.none<OnLoseHandler>();
      Analytics.instance.get.design.levelStarted(
        gameMode, GeneralInfo.controls, GeneralInfo.activeRobot,
        GeneralInfo.activeBall[GeneralInfo.activeRobot]
      );
      // True for every mode except the level game mode at world 5, level 15.
      canDie = Match.match(gameMode).returning<bool>()
        .when<Data.LevelGameMode>(lgm => !(lgm.world == 5 && lgm.level == 15))
        .getOrElse(() => true);
      // Tracks the life count as display text, for example 3 becomes "x3", which the teleport icon
      // shows.
      extraLivesStr = gameMode.extraLifesRef.map(i => "x" + i);
    }

    static LevelRun() {
      if (Utils.Device.isDesktop) {
        // Builds the hint path with a 1-based player number and an optional "_active" suffix, so
        // player index 1 of 2 gets ".../multiplayer_controls_p2_2players".
        Func<int, int, bool, Texture> texture = (player, players, active) =>
          Data.Asset.texture(
            $"pc_controls/multiplayer_controls_p{player + 1}_{players}players{(active ? "_active" : string.Empty)}");
        for (var totalPlayers = 1; totalPlayers <= GeneralInfo.MAX_PLAYERS; totalPlayers++) {
          for (var player = 0; player < totalPlayers; player++) {
            var playerScreenRect = Utils.Controls.playerScreenRect(player, totalPlayers);
            // Four-player splits shrink the 256-pixel hint to about 141 pixels so that it fits the
            // smaller quarter rect.
            var scale = totalPlayers == 4 ? 0.55f : 1f;
            var width = 256f * scale;
            var height = 256f * scale;

            // Centres the hint horizontally in that player's screen area and places it against the
            // area's bottom edge.
            var xPos = playerScreenRect.center.x - width / 2;
            var yPos = playerScreenRect.yMax - height;

            controlsTextures[controlsTextureKey(player, totalPlayers)] =
              new TextureDetails(
                new UnityEngine.Rect(xPos, yPos, width, height),
                texture(player, totalPlayers, false), texture(player, totalPlayers, true)
              );
          }
        }
      }
    }

    /// <summary>
    /// Packs the player count and index into one key, so player index 2 of 3 gives 3002; this stays
    /// unique while the index is below 1000.
    /// </summary>
    public static int controlsTextureKey(int player, int players) => 1000 * players + player;

    public override void OnEnter() {
      base.OnEnter();
      // LevelStart freezes time with a time scale of 0, so play resumes here.
      UnityEngine.Time.timeScale = 1.0f;
      enterTime = UnityEngine.Time.time;
      // Only endless modes produce a subscription; the combined one it returns is released in
      // OnExit.
      scoresSubscription = gameMode.endlessGM.map(egm => {
        var levelTimeSub = F.none<ISubscription>();
        var scoresS = egm.scores.flatMap(a => a.asEnum())
          .subscribe(s => {
            var beater =
              new Data.FBScoreBeater(s, 20, 5, onScoreBeaten, true);
            // Each new board releases the previous board's level-time subscription, so only one
            // beater follows the level time.
            levelTimeSub.each(a => { a.unsubscribe(); });
            levelTimeSub = F.some(
              Utils.LevelState.levelTimeRef.subscribe(a => { beater.currentScore = (long) a; })
            );
          });
        // Disposing it stops both the board stream and the current timer link, so no beater keeps
        // updating after the screen exits.
        return Subscription.a(() => {
          scoresS.unsubscribe();
          levelTimeSub.each(a => { a.unsubscribe(); });
        });
      });
      foreach (var orbot in orbots) {
        orbot.startRolling();
      }
      TLPGame.instance.ads.onSuccess(ads => { ads.startMidgameInterstitials(); });
    }

    public override void OnExit(ScreenBase newScreen) {
      base.OnExit(newScreen);
      scoresSubscription.each(a => { a.unsubscribe(); });
      TLPGame.instance.ads.onSuccess(ads => { ads.stopMidgameInterstitials(); });
    }

    public override void OnGUI() {
      base.OnGUI();
      if (Utils.Device.isDesktop) drawDesktopControls();
      // The icon shows only in extra-lives modes with a handler set, and only while the handler
      // says someone can respawn.
      if (gameMode.hasExtraLifes && onLose.isDefined) {
        if (onLose.get.canAnyoneRespawn()) drawTeleport();
      }
    }

    public override void goBack() { pauseAction(); }

    private void drawDesktopControls() {
      const float duration = 1f;
      const float stayTime = 10f;
      const float fadeDuration = 2f;
      var time = UnityEngine.Time.time - enterTime;
      // Fades in over 1 second, holds until 10 seconds, then fades out over 2 seconds; at 11
      // seconds alpha is 0.5, and from 12 seconds on nothing is drawn.
      var alpha =
        time < duration
          ? time / duration
          : time < stayTime ? 1f : 1f - (time - stayTime) / fadeDuration;
      if (alpha <= 0f) return;
      var playersCount = gameMode.players;
      for (var playerIndex = 0; playerIndex < playersCount; playerIndex++) {
        // The lookup needs gameMode.players to be between 1 and MAX_PLAYERS, the ranges the static
        // constructor filled.
        var details = controlsTextures[controlsTextureKey(playerIndex, playersCount)];
        // The OR of both direction queries for that player selects the texture variant, drawn at
        // the current fade alpha.
        details.texture(Utils.Controls.moveLeft(playerIndex, playersCount) | Utils.Controls.moveRight(playerIndex, playersCount), alpha);
      }
    }

    private void drawTeleport() { drawTeleport(teleportRect, teleportTexture, extraLivesStr.value); }

    public static void drawTeleport(UnityEngine.Rect position, Texture texture, string lives) {
      UnityEngine.GUI.DrawTexture(position, texture);
      OGUI.DrawOutline(position, lives, fontStyle, UnityEngine.Color.black);
    }

    private void onScoreBeaten(FBScore score) {
      var card = Endless.Assets.scoreBeatenCard.clone();
      // Spaces become line breaks, so each part of the name gets its own line on the card.
      card.playerName.text = score.user.name.Replace(' ', '\n');
      // The clone is placed under the scene object named "CardHolder", which must exist or Find
      // returns null.
      card.transform.parent = GameObject.Find("CardHolder").transform;
    }

    protected override void pauseAction() { menu.screen = new LevelPaused(this); }

    public override void Update() {
      base.Update();
      // Time advances once per frame if at least one orbot is playing; the break keeps several
      // players from counting it more than once.
      for (var i = 0; i < orbots.Length; i++) {
        var orbot = orbots[i];
        if (orbot.state == Orbot.InGameHandling.State.Playing) {
          Utils.LevelState.levelTime += UnityEngine.Time.deltaTime;
          break;
        }
      }
    }

    public struct OnLoseHandler {
      public readonly Fn<bool> canAnyoneRespawn;
      public readonly Fn<Orbot.InGameHandling, bool> canPlayerRespawn;
      public readonly Act<Orbot.InGameHandling> respawn;

      public OnLoseHandler(
        Fn<bool> canAnyoneRespawn,
        Fn<Orbot.InGameHandling, bool> canPlayerRespawn,
        Act<Orbot.InGameHandling> respawn
      ) {
        this.canAnyoneRespawn = canAnyoneRespawn;
        this.canPlayerRespawn = canPlayerRespawn;
        this.respawn = respawn;
      }
    }

    /// <summary>
    /// Returns false, meaning the orbot is not lost, after the handler respawns it and one extra
    /// life is spent; in every other case it returns true. The local onLose hides the static field
    /// of the same name.
    /// </summary>
    public bool shouldLose(Orbot.InGameHandling orbot) {
      if (onLose.isDefined) {
        var onLose = LevelRun.onLose.get;
        if (gameMode.hasExtraLifes && onLose.canPlayerRespawn(orbot)) {
          onLose.respawn(orbot);
          gameMode.extraLifes--;
          return false;
        }
      }

      return true;
    }

    public void showTutorial(int tutorialNumber) { menu.screen = new Tutorial(this, tutorialNumber); }

    public void orbotFinished(Orbot.InGameHandling orbot) { tryShowEndScreen(); }

    private void tryShowEndScreen() {
      // The outcome is decided only after every orbot has stopped playing, so the first one to
      // finish waits for the rest.
      if (orbots.Any(o => o.state == Orbot.InGameHandling.State.Playing)) {
        return;
      }

      var anyoneWon = orbots.Any(o => o.state == Orbot.InGameHandling.State.Won);
      // One winner is enough for a win; a win with no level mode throws, because only level modes
      // have a LevelWon screen.
      if (anyoneWon)
        menu.screen = gameMode.levelGM.fold(
          () => { throw new IllegalStateException("How did we win the endless mode?"); },
          lgm => new LevelWon(previous, lgm)
        );
      else
        menu.screen = new LevelLost(previous, gameMode);
    }
  }
}

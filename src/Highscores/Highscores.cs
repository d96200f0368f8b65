/*
 * Provides the platform-neutral highscore core: a lazily built singleton that picks a platform
 * implementation, and an abstract base. The base keeps best scores and times locally in
 * PlayerPrefs and pushes aggregate totals to a remote leaderboard service. Subclasses supply the
 * service calls (registerValue, showLeaderboard, completeAchievement, connect), while the base
 * owns the naming: per-level keys stay local, and only per-world and global sums are sent.
 * Achievements pass through a PersistentCompleter that calls back into the subclass's
 * completeAchievement. A successful connection records a persistent login flag and resubmits every
 * world total and the global total on the main thread.
 */
using System;
using com.beltelor.TLPLib.Android;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Functional.Matching;
using com.beltelor.TLPLib.Logger;
using com.beltelor.u3d_gps_bridge;
using Data;
using Menu.Popups;
using Menu.Screens;
using UnityEngine;
using Utils;
using Utils.PersistentStorage;
using Device = Utils.Device;

namespace Highscores {
public class Highscores {
    private static IHighscores _instance;

    /// <summary>
    /// Creates the implementation on first access, a Generic one when Device.isGamestick and an
    /// Android one otherwise. It starts an achievement completion pass on every access, not only
    /// the first.
    /// </summary>
    public static IHighscores Instance {
        get {
            IHighscores _service;
            if (Utils.Device.isGamestick) { _service = _instance ?? (_instance = new Generic.Highscores()); }
            else { _service = _instance ?? (_instance = new Android.Highscores()); }
            _service.submitAchievements();
            return _service;
        }
    }
}

abstract class HighscoresBase : IHighscores {
    /// <summary>
    /// PlayerPrefs key that holds 1 once a connection has succeeded; constructors read it to decide
    /// whether to reconnect without user action.
    /// </summary>
    private const string REGISTERED_WITH_SERVICE = "highscores_service_logged_in";
    /// <summary>
    /// Multiplier from seconds to the integer milliseconds stored for time records.
    /// </summary>
    private const int MILLIS = 1000;

    protected readonly PersistentCompleter achievementsCompleter;

    protected abstract void completeAchievement(PersistentCompleter completer, string achievementId);

    protected HighscoresBase() {
        // The delegate binds to the subclass's completeAchievement override, which the completer
        // calls for the ids it processes; implementations answer through completed or
        // completionFailed.
        achievementsCompleter = new PersistentCompleter("achievements", completeAchievement);
    }

    public bool supported { get; protected set; }

    /// <summary>
    /// The subclass returns whether the screen should close; on true the screen goes back with the
    /// argument 1.0.
    /// </summary>
    public void showLeaderboard(ShowHighscores screen, Kind kind) {
        if (showLeaderboard(screen, getLeaderboardName(kind))) {
            screen.goBack(1.0f);
        }
    }

    public void showAchievements() {
        showAchievementsImpl();
    }

    public void submitAchievements() {
        achievementsCompleter.startCompletion();
    }

    protected abstract bool showAchievementsImpl();

    public void achieve(Achievement achievement) {
        Debug.Log("Achievement achieved: " + achievement);
        achievementsCompleter.add(achievement.id);
    }

    protected abstract bool showLeaderboard(ShowHighscores screen, string name);

    protected virtual void onConnection() {
        Debug.Log("Connected to highscores service.");
        // Queued rather than run inline, so the login flag write and the resubmission run on the
        // main thread even if the connection callback arrives elsewhere.
        Loom.QueueOnMainThread(() => {
            loginRegistered = true;
            registerAllLeaderboards();
        });
    }

    /// <summary>
    /// Within this class it is only set, to true, by onConnection; the setter saves PlayerPrefs at
    /// once.
    /// </summary>
    public bool loginRegistered {
        get {
            return PlayerPrefs.GetInt(REGISTERED_WITH_SERVICE, 0) == 1;
        }
        private set {
            var loginRegisteredVal = value ? 1 : 0;
            Debug.Log("HighscoresBase#loginRegistered := " + loginRegisteredVal);
            PlayerPrefsExts.SetIntAndSave(REGISTERED_WITH_SERVICE, loginRegisteredVal);
        }
    }

    /// <summary>
    /// Sends worlds 0 through LevelInfo.worlds - 1 and then the global sum, so four worlds mean
    /// five submissions.
    /// </summary>
    private void registerAllLeaderboards() {
        for (int world = 0; world < LevelInfo.worlds; world++) {
            registerValue(getLeaderboardName(world), worldValue(world));
        }
        registerValue(getLeaderboardName(), globalValue());
    }

    protected abstract void registerValue(string name, int value);

    public abstract void connect();
    
    /// <summary>
    /// Updates the local best score and time for the mode and saves once. It then pushes the world
    /// total (level modes only) and the global total. Per-level records are never sent remotely;
    /// only their sums are.
    /// </summary>
    public RegisterResult register(GameMode gm, int score, float time) {
        var scoreLb = getLeaderboardName(gm, ScoreKind.Score);
        var timeLb = getLeaderboardName(gm, ScoreKind.Time);
        var globalLb = getLeaderboardName();

        var scoreBeaten = updateLocalValue(scoreLb, score);
        // For example, 12.3456 seconds becomes 12346 milliseconds.
        var millis = Mathf.RoundToInt(time * MILLIS);
        var timeBeaten = updateLocalValue(timeLb, millis);
        PlayerPrefs.Save();

        F.opt(gm as LevelGameMode).each(lgm => {
            var worldLb = getLeaderboardName(lgm.world);
            registerValue(worldLb, worldValue(lgm.world));
        });
        // We still want to refresh enpoints, even if value didn't change since we're making
        // a different call than when we just finished the game.
        registerValue(globalLb, globalValue());
        return new RegisterResult(scoreBeaten, timeBeaten);
    }

    /// <summary>
    /// Keeps the better of the stored and new values and returns whether the new one won; a tie
    /// keeps the old value and returns false.
    /// </summary>
    private bool updateLocalValue(LeaderboardName lb, int value) {
        var oldValue = getLocalValue(lb);
        var better = isBetter(lb.kind, oldValue, value);
        var bestValue = better ? value : oldValue;
        PlayerPrefs.SetInt(lb.name, bestValue);
        return better;
    }

    /// <summary>
    /// A score improves upward and a time improves downward.
    /// </summary>
    private static bool isBetter(ScoreKind kind, int oldValue, int newValue) {
        switch (kind) {
            case ScoreKind.Score: return newValue > oldValue;
            case ScoreKind.Time: return newValue < oldValue;
            default: throw new Exception("Unhandled score kind: " + kind);
        }
    }

    internal static int getLocalValue(LeaderboardName lb) {
        // Missing keys fall back to defaultValue, so an unplayed level reads as 0 points or
        // int.MaxValue milliseconds.
        return PlayerPrefs.GetInt(lb.name, defaultValue(lb.kind));
    }

    /**
     * Get sum of all scores in the world.
     * */
    private static int worldValue(int world) {
        // Levels are numbered from 1 to the world's level count. For example, world 1 with levels
        // scoring 100, 0 and 250 sums the keys lb_w1_l1_score through lb_w1_l3_score to 350.
        var c = LevelInfo.getLevelCount(world);
        var sum = 0;
        for (var level = 1; level <= c; level++)
            sum += PlayerPrefs.GetInt(
                getLeaderboardName(new LevelGameMode(world, level), ScoreKind.Score).name,
                defaultValue(ScoreKind.Score)
            ); 
        return sum;
    }

    /// <summary>
    /// Sum of every world's total, from world 0 through LevelInfo.worlds - 1.
    /// </summary>
    private static int globalValue() {
        var sum = 0;
        for (int world = 0; world < LevelInfo.worlds; world++)
            sum += worldValue(world);
        return sum;
    }

    /// <summary>
    /// Pairs a PlayerPrefs key with the score kind that decides which value counts as better.
    /// </summary>
    public class LeaderboardName {
        public readonly string name;
        public readonly ScoreKind kind;

        public LeaderboardName(string name, ScoreKind kind) {
            this.name = name;
            this.kind = kind;
        }
    }

    /// <summary>
    /// Maps a Kind case to the global or world leaderboard name.
    /// </summary>
    private static string getLeaderboardName(Kind kind) {
        return Match.match(kind).returning<string>()
            .when<Kind.Global>(_ => getLeaderboardName())
            .when<Kind.World>(kw => getLeaderboardName(kw.world))
            .get();
    }

    private static string getLeaderboardName() { return "com.melvifen.orborun.leaderboard.lb_score"; }
    /// <summary>
    /// World 3 gives "com.melvifen.orborun.leaderboard.lb_w3_score".
    /// </summary>
    private static string getLeaderboardName(int world) { return "com.melvifen.orborun.leaderboard.lb_w" + world + "_score"; }
    /// <summary>
    /// Builds local per-level or endless keys. For example, world 2 level 5 time gives
    /// lb_w2_l5_time, and endless score gives lb_endless_score.
    /// </summary>
    private static LeaderboardName getLeaderboardName(GameMode gm, ScoreKind kind) {
        return new LeaderboardName(
                Match.match(gm)
                   .returning<string>()
                   .when<LevelGameMode>(lgm => "lb_w" + lgm.world + "_l" + lgm.level + "_" + kind.ToString().ToLowerInvariant())
                   .when<EndlessGameMode>(egm => "lb_endless_" + kind.ToString().ToLowerInvariant())
                   .get(),
                kind
            );
    }

    /// <summary>
    /// Starting values that real results beat: any positive score beats 0, and any time below
    /// int.MaxValue beats it. A first score of 0 therefore counts as not beaten.
    /// </summary>
    private static int defaultValue(ScoreKind kind) {
        switch (kind) {
            case ScoreKind.Score: return 0;
            case ScoreKind.Time: return int.MaxValue;
            default: throw new Exception("Unknown score kind " + kind);
        }
    }
}
}

/*
 * Game data types: achievement identifiers, resource loading that tries device-specific variants
 * first, a tracker that walks a ranked list of friends' scores, and game modes. FBScoreBeater
 * moves through the score list once, reporting each score the player passes and picking the next
 * target. GameMode keeps its extra lives in a reactive ref so observers see changes, and its
 * subclasses expose themselves through levelGM or endlessGM options instead of type checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using com.beltelor.TLPLib;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Utils;
using Utils.Facebook;
using com.beltelor.TLPLib.Concurrent;
using Texture = UnityEngine.Texture;

namespace Data {
    public class Achievement {
        public static readonly Achievement Die100Times = new Achievement("com.melvifen.orborun.achievement.die_100_times");
        public static readonly Achievement Purchase2SkinsEach = new Achievement("com.melvifen.orborun.achievement.3_skins_each");
        public static readonly Achievement PurchaseEverySkin = new Achievement("com.melvifen.orborun.achievement.have_all_skins");

        public readonly string id;

        /// <summary>
        /// Protected, so instances come only from the static fields or the subclasses, which build
        /// ids by appending to a fixed prefix.
        /// </summary>
        protected Achievement(string id) {
            this.id = id;
        }

        public override string ToString() {
            return "Achievement[" + id + "]";
        }
    }

    public class AchievementUnlockRobot : Achievement {
        public AchievementUnlockRobot(int robot) 
        : base("com.melvifen.orborun.achievement.have_robot_" + robot) {}
    }

    public class AchievementMastery : Achievement {
        /// <summary>
        /// world is zero-based: world 0 yields the suffix "mastery_w1".
        /// </summary>
        public AchievementMastery(int world) : base("com.melvifen.orborun.achievement.mastery_w" + (world + 1)) {}
    }

    public static class Asset {
        /// <summary>
        /// Filled in a fixed order, and earlier prefixes are tried first.
        /// </summary>
        public static readonly IList<string> deviceSpecificPrefixes = new List<string>();
        public static readonly Option<TextureDetails> gpMoveAndSelectInfo;

        static Asset() {
            if (Device.isShield) deviceSpecificPrefixes.Add("sh_");
            if (Device.isGamestick) deviceSpecificPrefixes.Add("gs_");
            if (Device.gamepad) deviceSpecificPrefixes.Add("gp_");

            // Built only on gamepad devices: a texture rect centred horizontally, with its top at
            // 85% of the screen height.
            gpMoveAndSelectInfo = Device.gamepad.opt(() =>
                new TextureDetails(new Rect(
                    Screen.width / 2 - Menu.MenuAssets.Instance.gsw / 2f,
                    Screen.height * 0.85f, Menu.MenuAssets.Instance.gsw, Menu.MenuAssets.Instance.gsh
                ), tDevspec("notes/{0}info_3"))
            );
        }

        /// <summary>
        /// Example: with prefixes ["gp_"], "notes/{0}info_3" yields "notes/gp_info_3" and then the
        /// unprefixed "notes/info_3" as the last fallback.
        /// </summary>
        public static IEnumerable<string> devspec(string format) {
            for (var idx = 0; idx < deviceSpecificPrefixes.Count; idx++) {
                yield return string.Format(format, deviceSpecificPrefixes[idx]);
            }
            yield return string.Format(format, string.Empty);
        }

        /*
         * Loads an asset from resources depending on device specific prefixes.
         */
        public static A lDevspec<A>(string format) where A : UnityEngine.Object {
            // The first path that loads wins; if none loads, an ArgumentException is thrown.
            foreach (var path in devspec(format)) {
                var opt = loadOpt<A>(path);
                if (opt.isDefined) return opt.get;
            }
            throw new ArgumentException(string.Format("Cannot load {0} from format '{1}'", typeof(A), format));
        }

        public static A load<A>(string path) where A : UnityEngine.Object {
            return loadOpt<A>(path).getOrThrow(() => new ArgumentException(string.Format("Cannot load {0} from '{1}'!", typeof (A), path)));
        }

        public static Option<A> loadOpt<A>(string path) where A : UnityEngine.Object  
            => F.opt(Resources.Load<A>(path));

        public static Texture tDevspec(string format) {
            return lDevspec<Texture>(format);
        }

        public static Texture texture(string path) {
            return load<Texture>(path);
        }
    }

    // Beats scores which were provided for this beater in specified manner.
    public class FBScoreBeater {
        public readonly GameFBScores scores;
        /// <summary>
        /// One enumerator for the beater's whole life, so scores are visited once, in list order,
        /// with no rewinding.
        /// </summary>
        private readonly IEnumerator<FBScore> scoreEnum;
        private readonly Action<FBScore> onScoreBeaten;
        private readonly long delayBetweenCardsScore;
        private readonly bool prefetchAvatars;
        private bool enumFinished;
        private readonly IRxRef<Option<FBScore>> nextToBeatRef = RxRef.a<Option<FBScore>>(F.none<FBScore>());

        public FBScoreBeater(
          GameFBScores scores, long startShowingAfterScore, long delayBetweenCardsScore,
          Action<FBScore> onScoreBeaten, bool prefetchAvatars = true
        ) {
            this.scores = scores;
            this.onScoreBeaten = onScoreBeaten;
            this.delayBetweenCardsScore = delayBetweenCardsScore;
            this.prefetchAvatars = prefetchAvatars;

            scoreEnum = scores.scores.GetEnumerator();
            // The first target is the first score at or above startShowingAfterScore.
            fetchNextToBeat(startShowingAfterScore);
        }

        public IRxVal<Option<FBScore>> nextToBeatRx => nextToBeatRef;
        public Option<FBScore> nextToBeat => nextToBeatRef.value;

        /// <summary>
        /// Advances to the first score that is not myScore and is at least minBeatScore; if the
        /// list runs out, the target becomes none.
        /// </summary>
        private void fetchNextToBeat(long minBeatScore) {
            var fetched = false;
            while (!fetched && !enumFinished) {
                if (scoreEnum.MoveNext()) {
                    var score = scoreEnum.Current;
                    if (score != scores.myScore && score.score >= minBeatScore) {
                        fetched = true;
                        // Value will only be emitted when the value will actually change, so don't need to check.
                        nextToBeatRef.value = F.some(score);
                        
                        if (prefetchAvatars) score.user.picture.getM();
                    }
                }
                else {
                    enumFinished = true;
                }
            }

            // Value will only be emitted when the value will actually change, so don't need to check.
            if (enumFinished) nextToBeatRef.value = F.none<FBScore>();
        }

        /// <summary>
        /// Reports at most one score per assignment. Example: target 100, delay 50, value 120
        /// reports 100 and then skips any score below 150.
        /// </summary>
        public long currentScore {
            set {
                nextToBeat.filter(s => value >= s.score)
                  .each(score => {
                      onScoreBeaten(score);
                      fetchNextToBeat(score.score + delayBetweenCardsScore);
                  });
            }
        }
    }

    public class GameFBScores {
        public readonly FBScore myScore;
        public readonly int myScoreIndex;
        public readonly ReadOnlyCollection<FBScore> scores;

        public GameFBScores(FBScore myScore, int myScoreIndex, ReadOnlyCollection<FBScore> scores) {
            this.myScore = myScore;
            this.myScoreIndex = myScoreIndex;
            this.scores = scores;
        }

        public FBUser me => myScore.user;

        public static GameFBScores apply(string myId, IList<FBScore> allScores) {
            // Throws when the user id is absent; ReadOnlyCollection wraps allScores and does not
            // copy it.
            var myScoreIndex =
             allScores.indexWhere(s => s.user.id == myId)
                .getOrThrow(() => new IllegalStateException("Can't find user " + myId + " in " + allScores.asString()));
            var myScore = allScores[myScoreIndex];

            return new GameFBScores(myScore, myScoreIndex, new ReadOnlyCollection<FBScore>(allScores));
        }
    }

    public abstract class GameMode {
        public readonly int players;
        public readonly int extraStartLives;
        public readonly IRxRef<int> extraLifesRef;

        protected GameMode(int players, int extraLives) {
            this.players = players;
            extraStartLives = extraLives;
            extraLifesRef = RxRef.a(extraLives);
        }

        public int extraLifes {
            get { return extraLifesRef.value; }
            set { extraLifesRef.value = value; }
        }

        public bool hasExtraLifes => extraLifes > 0;

        public void resetLives() {
            // Restores the lives the mode started with.
            extraLifes = extraStartLives;
        }

        public abstract bool isEndless { get; }
        public abstract Option<LevelGameMode> levelGM { get; }
        public abstract Option<EndlessGameMode> endlessGM { get; }
    }

    public class LevelGameMode : GameMode {
        public readonly int world;
        public readonly int level;

        public LevelGameMode(int players, int world, int level, int lives) : base(players, lives) {
            this.world = world;
            this.level = level;
        }

        /// <summary>
        /// Single player, zero extra lives.
        /// </summary>
        public LevelGameMode(int world, int level) : this(1, world, level, 0) {}

        public override bool isEndless => false;
        public override Option<LevelGameMode> levelGM => F.some(this);
        public override Option<EndlessGameMode> endlessGM => F.none<EndlessGameMode>();

        /// <summary>
        /// Carries over players, world and starting lives, not the lives that remain.
        /// </summary>
        public LevelGameMode nextLevel(int lvl) => new LevelGameMode(players, world, lvl, extraStartLives);

        public override string ToString() {
            return string.Format("LevelGameMode[world: {0}, level: {1}]", world, level);
        }
    }

    public class EndlessGameMode : GameMode {
        /// <summary>
        /// Starts as none and can be reassigned.
        /// </summary>
        public Option<Endless.Assets> assets = F.none<Endless.Assets>();
        public readonly IRxVal<Option<GameFBScores>> scores;

        /// <summary>
        /// Endless mode is always single player.
        /// </summary>
        public EndlessGameMode(IRxVal<Option<GameFBScores>> scores, int extraLives) : base(1, extraLives) {
            this.scores = scores;
        }

        public override bool isEndless => true;
        public override Option<LevelGameMode> levelGM => F.none<LevelGameMode>();
        public override Option<EndlessGameMode> endlessGM => F.some(this);
    }
}

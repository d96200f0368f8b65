/*
 * Implements the highscore service on Unity's Game Center platform. It is always marked supported,
 * and it authenticates at construction only if a previous session set loginRegistered; connect and
 * showLeaderboard can start authentication on demand. Each authentication passes through
 * onAuthentication, which calls the base onConnection on success and then hands the result to an
 * optional follow-up action. Scores are reported only while the local user is authenticated, and
 * achievement results come back to the PersistentCompleter from the ReportProgress callback.
 */
using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using Menu.Popups;
using Menu.Screens;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.GameCenter;
using Utils.PersistentStorage;
using Score = UnityEngine.SocialPlatforms.IScore;

namespace Highscores {
namespace IOS {
    class Highscores : HighscoresBase {
        private readonly GameCenterPlatform gameCenter;

        private IAchievement[] achievements;
        
        internal Highscores() {
            gameCenter = new GameCenterPlatform();
            supported = true;
            // Only authenticate if user was logged in before.
            if (!gameCenter.localUser.authenticated && loginRegistered) {
                gameCenter.localUser.Authenticate(onAuthentication());
            }
        }

        /// <summary>
        /// The completer is notified from the ReportProgress callback, so completion is
        /// asynchronous, and the log line runs after the completer update.
        /// </summary>
        protected override void completeAchievement(PersistentCompleter completer, string achievementId) {
            var achievement = gameCenter.CreateAchievement();
            achievement.id = achievementId;
            achievement.percentCompleted = 1;
            Debug.Log(string.Format("Reporting achievement {0} to game center.", achievementId));
            achievement.ReportProgress(success => {
                if (success) { completer.completed(achievementId); }
                else { completer.completionFailed(achievementId); }
                Debug.Log(string.Format(
                    success ? "Achievement {0} successfully reported to game center."
                            : "Achievement {0} failed to report to game center.",
                    achievementId
                ));
            });
        }

        public override void connect() {
            gameCenter.localUser.Authenticate(onAuthentication());
        }

        /// <summary>
        /// Replaces the current menu screen with an Ok popup built around the current screen; no
        /// Game Center UI opens.
        /// </summary>
        protected override bool showAchievementsImpl() {
            Menu.MenuBehaviour.menu.screen = new Ok(Menu.MenuBehaviour.menu.screen,
                                        "Achievements are not yet implemented on your device"); 
            return true;
        }

        /// <summary>
        /// When the user is not authenticated, authentication starts and action runs from its
        /// callback, showing the board on success or writing an error onto the screen otherwise;
        /// when already authenticated, the board is shown at once.
        /// </summary>
        protected override bool showLeaderboard(ShowHighscores screen, string name) {
            Action<bool> action = success => {
                if (success) {
                    GameCenterPlatform.ShowLeaderboardUI(name, TimeScope.AllTime);
                } else {
                    screen.centeredText.text = "Cannot connect to game center :(";
                }
            };
            if (!gameCenter.localUser.authenticated) {
                gameCenter.localUser.Authenticate(onAuthentication(action));
            }
            else { action(true); }
            // Read after Authenticate is called. If the user is still not authenticated here, the
            // base keeps the screen open, so the callback can write its error text there.
            return gameCenter.localUser.authenticated;
        }

        /// <summary>
        /// Reports made while unauthenticated are only logged; the next onConnection resubmits the
        /// world and global totals.
        /// </summary>
        protected override void registerValue(string name, int value) {
            if (gameCenter.localUser.authenticated) {
                gameCenter.ReportScore(value, name, getCallback(name, value));
            }
            else {
                Debug.Log(string.Format(
                    "Not registering leaderboard {0} score {1} with Game Center because we're not connected.",
                    name, value
              ));
            }
        }

        /// <summary>
        /// Builds a per-report callback that logs success or failure with the user's name and id;
        /// it does not retry.
        /// </summary>
        private Action<bool> getCallback(string name, int value) {
            return success => {
                var prefix = string.Format("Reporting value {0} to iOS leaderboard {1} from user {2} (id: {3})",
                    value, name, gameCenter.localUser.userName, gameCenter.localUser.id);
                if (success) { UnityEngine.Debug.Log(prefix + " successful."); }
                else { UnityEngine.Debug.LogError(prefix + " failed."); }
            };
        }
        
        /// <summary>
        /// The follow-up callback runs after the connection bookkeeping, whatever the outcome.
        /// </summary>
        private Action<bool> onAuthentication(Action<bool> callback) {
            return success => {
                if (success) {
                    // Only a successful sign-in counts as a connection: the base then stores the
                    // login flag and queues score resubmission.
                    onConnection();
                    Debug.Log(string.Format("Authenticated with iOS game center user {0} (id: {1})",
                              gameCenter.localUser.userName, gameCenter.localUser.id));
                }
                else {
                    Debug.LogError("Failed to authenticate with iOS game center");
                }
                callback(success);
            };
        }
        
        /// <summary>
        /// Variant for sign-ins that need no follow-up.
        /// </summary>
        private Action<bool> onAuthentication() { return onAuthentication(_ => {}); }
    }
}
}

/*
 * Connects the shared highscore logic to Play Games Services through a Client wrapper. Two fixed
 * switch tables turn internal achievement and leaderboard names into service ids. The constructor
 * marks the service supported only when the client reports it, wires the connection callbacks, and
 * reconnects on its own if an earlier session set loginRegistered. Score submissions and
 * achievement unlocks happen only while the client is connected; otherwise they are logged or
 * reported back to the completer as failed. A leaderboard the client cannot show is remembered and
 * opened when the connection succeeds, while a failed connection writes a message onto the last
 * screen that asked.
 */
using System;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Logger;
using com.beltelor.u3d_gps_bridge;
using Menu.Popups;
using Menu.Screens;
using UnityEngine;

namespace Highscores {
namespace Android {
    class Highscores : HighscoresBase {
        private readonly Client client;
        /// <summary>
        /// Service id of a leaderboard whose display failed, so onConnection can open it once and
        /// then clear it.
        /// </summary>
        private string lastShowLeaderboardId;
        /// <summary>
        /// Last screen that asked for a leaderboard; onConnectionFailed writes its error text there
        /// and does nothing while this is null.
        /// </summary>
        private ShowHighscores lastScreen;
        
        public Highscores() {
            client = new Client();
            supported = client.supported;
            // On unsupported devices no callbacks are attached, so onConnection and
            // onConnectionFailed never run for this instance.
            if (!supported) {
                Debug.LogWarning("Play game services client on this device is not available: " + client.serviceStatus);
            }
            else {
                // The callbacks are attached before the automatic connect below, so a quick
                // success still reaches onConnection.
                client.callbacks.OnConnected += onConnection;
                // failed for some reason
                client.callbacks.OnConnectionFailed += onConnectionFailed;
                // connect if historically client was connected.
                if (!client.connected && loginRegistered) {
                    client.connect();
                }
            }
        }

        /// <summary>
        /// Maps an internal achievement name to its service id; any name outside the table throws,
        /// so a new achievement needs an entry here before it can be unlocked.
        /// </summary>
        private static string achievementToId(string name) {
            switch (name) {
                case "com.melvifen.orborun.achievement.mastery_w1": return "CgkIhdedqOYWEAIQDg";
                case "com.melvifen.orborun.achievement.mastery_w2": return "CgkIhdedqOYWEAIQEA";
                case "com.melvifen.orborun.achievement.mastery_w3": return "CgkIhdedqOYWEAIQEg";
                case "com.melvifen.orborun.achievement.die_100_times": return "CgkIhdedqOYWEAIQFA";
                case "com.melvifen.orborun.achievement.have_robot_2": return "CgkIhdedqOYWEAIQFQ";
                case "com.melvifen.orborun.achievement.have_robot_3": return "CgkIhdedqOYWEAIQFg";
                case "com.melvifen.orborun.achievement.3_skins_each": return "CgkIhdedqOYWEAIQFw";
                case "com.melvifen.orborun.achievement.have_all_skins": return "CgkIhdedqOYWEAIQGA";
                default: throw new Exception("Unknown android achievement " + name);
            }
        }

        /// <summary>
        /// Every world and global name that the base submits or shows must appear here, since the
        /// default branch throws.
        /// </summary>
        private static string leaderboardToId(string name) {
            switch (name) {
                case "com.melvifen.orborun.leaderboard.lb_score": return "CgkIhdedqOYWEAIQAQ";
                case "com.melvifen.orborun.leaderboard.lb_w0_score": return "CgkIhdedqOYWEAIQAw";
                case "com.melvifen.orborun.leaderboard.lb_w1_score": return "CgkIhdedqOYWEAIQBQ";
                case "com.melvifen.orborun.leaderboard.lb_w2_score": return "CgkIhdedqOYWEAIQBw";
                case "com.melvifen.orborun.leaderboard.lb_w3_score": return "CgkIhdedqOYWEAIQCQ";
                default: throw new Exception("Unknown android leaderboard " + name);
            }
        }

        public override void connect() {
            client.connect();
        }

        /// <summary>
        /// Submissions made while disconnected are only logged and not kept; onConnection later
        /// resubmits every world total and the global total.
        /// </summary>
        protected override void registerValue(string name, int value) {
            if (client.connected) {
                client.submitScore(leaderboardToId(name), value); }
            else {
                logClientNotConnected(string.Format("submit score {0} for leaderboard {1}", value, name)); 
            }
        }
        
        protected override void completeAchievement(Utils.PersistentStorage.PersistentCompleter completer, string achievementId) {
            // The id lookup runs before the connection check, so an unknown name throws even while
            // disconnected, and the completer then hears neither completed nor completionFailed.
            var id = achievementToId(achievementId);
            if (client.connected) {
                Debug.Log(string.Format("Unlocking achievement {0} (id: {1})", achievementId, id));
                client.unlockAchievement(id);
                completer.completed(achievementId);
            }
            else {
                logClientNotConnected(string.Format("complete achievement {0}", achievementId));
                completer.completionFailed(achievementId);
            }
        }

        /// <summary>
        /// Returns the client's result directly; the base showAchievements ignores it.
        /// </summary>
        protected override bool showAchievementsImpl() {
            return client.showAchievements();
        }

        /// <summary>
        /// Always returns true, so the base caller goes back from the screen even when the client
        /// could not show the board; in that case the id is kept in lastShowLeaderboardId for
        /// onConnection.
        /// </summary>
        protected override bool showLeaderboard(ShowHighscores screen, string name) {
            lastScreen = screen;
            var id = leaderboardToId(name);
            Debug.Log(string.Format("Requested to show leaderboard {0} (id: {1})", name, id));
            var success = client.showLeaderboard(id);
            if (!success) { lastShowLeaderboardId = id; }
            return true;
        }

        /// <summary>
        /// Runs the base bookkeeping first, then opens any board requested while disconnected. For
        /// example, a failed request for lb_w2_score leaves its id here, and this call shows it
        /// once and clears it.
        /// </summary>
        protected override void onConnection() {
            base.onConnection();
            if (lastShowLeaderboardId != null) {
                  Debug.Log(string.Format("Opening leaderboard id[{0}] on successfull connection.", 
                                                lastShowLeaderboardId));
                  client.showLeaderboard(lastShowLeaderboardId);
                  lastShowLeaderboardId = null;
            }
        }
        
        /// <summary>
        /// The status code is ignored; only the screen message changes.
        /// </summary>
        private void onConnectionFailed(int statusCode) {
            if (lastScreen == null) return;
            lastScreen.centeredText.text = "Connection to Google Play failed :(";
        }

        private static void logClientNotConnected(string msg) {
            Debug.Log(string.Format("Cannot {0} because play game services client are not connected.", msg));
        }
    }
}
}

/*
 * Provides the highscore hooks without any remote service. It marks itself unsupported, only logs
 * connections and registered values, and answers achievement requests with a popup. It reports
 * each completed achievement back after a two-second wait.
 */
using System.Threading;
using Menu;
using Menu.Popups;
using Menu.Screens;
using UnityEngine;

namespace Highscores.Generic {
	class Highscores : HighscoresBase {
		public Highscores() { supported = false; }
		protected override void completeAchievement(Utils.PersistentStorage.PersistentCompleter completer, string achievementId) {
			Debug.Log("Starting achievement completion: " + achievementId);
			// The wait runs on a new thread so the caller is not blocked. The completer is queued
			// through Loom.QueueOnMainThread rather than called from the worker thread.
			new Thread(() => {
				Debug.Log("Sleeping for 2 seconds before completing achievement " + achievementId);
				Thread.Sleep(2000);
				Debug.Log("Completing achievement " + achievementId);
				Loom.QueueOnMainThread(() => completer.completed(achievementId));
			}).Start();
		}
		public override void
		connect() {
			Debug.Log("fake connecting");
		}

		protected override bool showAchievementsImpl() {
			MenuBehaviour.menu.screen = new Ok(MenuBehaviour.menu.screen, "Achievements are not yet implemented on your device");
			Debug.Log("fake showing achievements");
			return true;
		}

		protected override bool showLeaderboard(ShowHighscores screen, string name) {
			var value = getLocalValue(new LeaderboardName(name, ScoreKind.Score));
			Debug.Log("fake showing leaderboard " + name + ": " + value);
			return true;
		}

		protected override void registerValue(string name, int value) {
			Debug.Log("registering leaderboard " + name + " value: " + value);
		}
	}
}

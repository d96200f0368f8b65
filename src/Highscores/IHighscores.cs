/*
 * Score, leaderboard and achievement access; WorldSelection calls showAchievements through
 * Highscores.Highscores.Instance.
 */
using Data;
using Menu.Screens;

namespace Highscores {
	public interface IHighscores {
		bool supported { get; }
		bool loginRegistered { get; }
		void connect();
		void showLeaderboard(ShowHighscores screen, Kind kind);
		void showAchievements();
		void submitAchievements();
		void achieve(Achievement achievement);
		RegisterResult register(GameMode gm, int score, float time);
	}
}

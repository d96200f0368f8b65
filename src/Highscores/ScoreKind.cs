/*
 * Two members, Score and Time, the two values register takes.
 */
namespace Highscores {
	public enum ScoreKind { Score, Time }
}

namespace Highscores {
	/**
	* When registering score information about highscore
	*/
	public struct RegisterResult {
		/** True if registered score is better */
		public readonly bool isBetterScore;
		/** True if registered time is better */
		public readonly bool isBetterTime;

		/// <summary>
		/// Both flags are set together, so a result always reports score and time at once.
		/// </summary>
		public RegisterResult(bool isBetterScore, bool isBetterTime) {
			this.isBetterScore = isBetterScore;
			this.isBetterTime = isBetterTime;
		}
	}
}

namespace Highscores {
	/**
	* Different kind of highscores
	*/
	public abstract class Kind {
		/// <summary>
		/// Protected constructor, so only the nested kinds can exist.
		/// </summary>
		protected Kind() {}
		/**
		* Best global scores
		*/
		public class Global : Kind {
			public Global() { }
		}
		/**
		* World-specific highscores
		*/
		public class World : Kind {
			public readonly int world;
			/// <summary>
			/// Holds the world index that the scores belong to.
			/// </summary>
			public World(int world) { this.world = world; }
		}
	}
}

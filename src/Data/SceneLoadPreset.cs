/*
 * An immutable value that pairs a player count and a world with the scene name for that
 * combination. When it is built from a LevelGameMode, the name lookup happens once and the result
 * travels with the struct.
 */
using System;
using Data;
using Utils;

namespace Data
{
    /// <summary>
    /// Memoized scene name
    /// </summary>
    struct SceneLoadPreset
    {
        public readonly int players, world;
        public readonly string sceneName;

        public SceneLoadPreset(int players, int world, String sceneName)
        {
            this.players = players;
            this.world = world;
            this.sceneName = sceneName;
        }

        /// <summary>
        /// Delegates to the field constructor, asking LevelState for the scene name that matches
        /// the mode.
        /// </summary>
        public SceneLoadPreset(LevelGameMode lgm) : this(lgm.players, lgm.world, LevelState.getSceneName(lgm)) { }

        public override string ToString()
        {
            return String.Format("SceneLoadPreset[players: {0}, world: {1}, sceneName: {2}]",
                                 players, world, sceneName);
        }
    }
}

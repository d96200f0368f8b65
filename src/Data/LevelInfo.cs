/*
 * Returns the same per-world level count from GeneralInfo for every world, whatever the argument.
 */
namespace Data
{
    public class LevelInfo
    {
        public LevelInfo() { }

        public const int worlds = 7;

        public static int getLevelCount(int world)
        {
            return GeneralInfo.LEVEL_PER_WORLD_COUNT;
        }
    }
}

/*
 * A static robot catalogue numbered from 1, where names and extra lives are parallel arrays and
 * count follows the names array.
 */
using UnityEngine;

namespace Data
{
    public static class Robots
    {
        public const int skins = 9;
        private static readonly string[] names = { "Orbo", "Bigbo", "Swiftbo" };

        private static readonly int[] _extraLives = { 3, 6, 15 };

        public static int count
        {
            get { return names.Length; }
        }

        /// <summary>
        /// Robot 1 maps to index 0, so 0 or a value above count throws.
        /// </summary>
        public static string name(int robot)
        {
            return names[robot - 1];
        }

        public static int extraLives(int robot)
        {
            return _extraLives[robot - 1];
        }
    }
}

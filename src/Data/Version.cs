/*
 * Reports the app version, for example 1.0.5 in release builds and 1.0.5-dev in debug builds.
 */
using UnityEngine;

namespace Data
{
    internal class Version
    {
        private const string number = "1.0.5";
        public static string Number
        {
            get { return Debug.isDebugBuild ? number + "-dev" : number; }
        }
    }
}

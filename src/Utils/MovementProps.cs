using System;
using UnityEngine;

namespace Utils {
    /// <summary>
    /// The ball's movement state, read and written by InGameHandling every physics step. A struct,
    /// so a checkpoint's Data keeps a copy and a restore hands a copy back; the lastRotations tilt
    /// buffer is the one array shared by every copy.
    /// </summary>
    [Serializable]
    public struct MovementProps {
        public Vector3 oldForce, oldPosition, slideVect;
        public Quaternion oldRot, gap;
        public float cameraAngle, stepY, stepXZ, multi, zMult, turnM;
        public float slideCooldown, accelerateCooldown, acceleratePower, dontAcc;
        public float endCooldown, startedCooldown;
        public float initialZ, initialX;
        public float[] lastRotations;
        public int lastInd;
        public bool running, dontRotate, fell, wormholed, viz, timeHasPassed, started, crashPlayed;

        /// <summary>
        /// Camera steps at their resting 3 and 22, no tilt boost, ball visible, tilt not yet
        /// calibrated; the camera drifts 1 s after a win or death, and the stop check starts 1 s
        /// after the first step.
        /// </summary>
        public static MovementProps create() {
            return new MovementProps {
                oldRot = Quaternion.identity,
                stepY = 3, stepXZ = 22, multi = 1, zMult = 1,
                endCooldown = 1, startedCooldown = 1,
                initialZ = -2,
                lastRotations = new float[10],
                viz = true
            };
        }
    }
}

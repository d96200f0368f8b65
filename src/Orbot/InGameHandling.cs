/*
 * Runs one player's ball and its chase camera on each physics step. FixedUpdate calls oldMoveStuff
 * first, which applies the slide offset, smooths the rotation, adds friction and the forward push,
 * then steering, boost, the stall-death check and the start kick. Next it calls cameraFollowStuff,
 * then checks whether the ball has dropped below the world bottom. Shared state lives in MP:
 * public methods such as setBusy, accelerate and wormholed write it, and the per-step code reads
 * it. After a win or a death, the state setter locks the physics, the camera drifts until
 * MP.endCooldown runs out, and the level run is told once. init must run before the first step,
 * because camera and playerIndex come from it.
 */
using System;
using Analytics;
using Analytics.Data;
using Data;
using Highscores;
using Menu;
using Menu.Screens;
using UnityEngine;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using System.Linq;
using Utils;

namespace Orbot {
    [RequireComponent(typeof(ballMeta))]
    public class InGameHandling : MonoBehaviour {
        /// <summary>
        /// Seconds from the start of fall() until the lose check or the recovery; the teleport
        /// effect is scheduled at 0.9 s, just before that.
        /// </summary>
        private const float fallDuration = 1;
        /// <summary>
        /// Length that oldForce is scaled to on each push step. For example, a step moving
        /// (0.3,0,0.4) has length 0.5 and becomes (11.1,0,14.8).
        /// </summary>
        private const float power = 18.5f;
        public MovementProps MP;
        public static readonly Lazy<GameObject> _teleportEffect = F.lazy(() => Resources.Load<GameObject>("TeleportEffect"));
        public static GameObject teleportEffect { get { return _teleportEffect.get; } }
        public ballMeta _ballMeta { get; private set; }
        public Renderer renderer { get; private set; }
        public OrbotCamera orbotCamera { get; private set; }
        public Camera camera { get { return orbotCamera.camera; } }

        public int playerIndex { get; private set; }
        /// <summary>
        /// Every child object, and each effect this class spawns, is put on this layer in init,
        /// doLose and doTeleportEffect.
        /// </summary>
        public int playerLayer { get { return GeneralInfo.playerIdxToLayer(playerIndex); } }
        /// <summary>
        /// Reads and writes go through the array of the current LevelRun screen, indexed by this
        /// player.
        /// </summary>
        public GameObject world { 
            get { return levelRun.worlds[playerIndex]; }
            set { levelRun.worlds[playerIndex] = value; }
        }
        
        private State _state;
        public State state {
            get { return _state; }
            // Any state other than Playing turns off the collider, makes the body kinematic with
            // no gravity and fades the trail. Setting Playing again does not undo any of this.
            private set {
                _state = value;
                if (_state != State.Playing) {
                    collider.enabled = false;
                    var r = rigidbody;
                    r.isKinematic = true;
                    r.useGravity = false;
                    _ballMeta.fadeOutTrail(0);
                }
            }
        }

        /// <summary>
        /// Seconds of camera shake left; shakeCamera sets it and executeShake counts it down.
        /// </summary>
        private float shakeCooldown = 0;

        [HideInInspector]
        public float lastRestore = float.MinValue;

        public enum State { Playing, Won, Died }

        /// <summary>
        /// oldForce starts as a unit vector along +z, so startRolling and the steering forces have
        /// a direction before any movement has been measured.
        /// </summary>
        void Awake() {
            _ballMeta = GetComponent<ballMeta>();
            renderer = _ballMeta.actualBall.GetComponent<robotRenderer>().rendererGameObject.renderer;
            MP = MovementProps.create();
            MP.oldForce = new Vector3(0, 0, 1);
        }

        /// <summary>
        /// Sets this player's index and camera and moves the whole hierarchy onto the player's
        /// layer. camera and playerLayer depend on it, so it must come before FixedUpdate.
        /// </summary>
        public void init(int playerIndex, OrbotCamera ballCamera) {
            this.playerIndex = playerIndex;
            orbotCamera = ballCamera;
            ballCamera.GetComponentInChildren<SpeedWind>().orbot = this;
            name = "Player " + playerIndex;

            foreach (var t in GetComponentsInChildren<Transform>()) t.gameObject.layer = playerLayer;
        }

        public override string ToString() { return "Orbot[" + playerIndex + "]"; }

        /// <summary>
        /// A direct cast of the current menu screen, so it throws if that screen is not a LevelRun.
        /// </summary>
        public LevelRun levelRun { get { return (LevelRun) MenuBehaviour.menu.screen; } }

        /// <summary>
        /// rollingStarted makes startRolling act only once; levelRunNotifiedAboutFinish makes
        /// orbotFinished get called only once.
        /// </summary>
        private bool rollingStarted;
        private bool levelRunNotifiedAboutFinish;

        /// <summary>
        /// Only a ball that is still Playing can win. Going through the setter locks the physics
        /// and starts the end-camera drift.
        /// </summary>
        public void doWin() {
            if (state != State.Playing) return;
            state = State.Won;
        }
        
        /// <summary>
        /// Movement runs before the camera, so the camera follows this step's position. The fall
        /// check only applies while the ball is Playing.
        /// </summary>
        void FixedUpdate() {
            oldMoveStuff();
            cameraFollowStuff();

            if (state == State.Playing)
                if (transform.position.y < levelRun.worldBottom) fall();
        }

        /// <summary>
        /// On the next step oldPosition is reset instead of being measured, so the jump through the
        /// wormhole is not taken as the direction of travel.
        /// </summary>
        public void wormholed() {
            MP.wormholed = true;
        }

        public void setRunning(bool value) {
            MP.running = value;
        }

        /// <summary>
        /// dontRotate also works as the busy flag: it stops the rotation carry-over, changes the
        /// camera step values and blocks fall(). Calling this without fell clears MP.fell.
        /// </summary>
        public void setBusy(bool value, bool fell = false) {
            MP.dontRotate = value;
            MP.fell = fell;
        }

        public bool fell { get { return MP.fell; } }

        public bool isBusy() {
            return MP.dontRotate;
        }

        /// <summary>
        /// The power is used and cleared on the next step. Requests made during the 0.2 s cooldown
        /// are dropped.
        /// </summary>
        public void accelerate(float power) {
            if (MP.accelerateCooldown <= 0f)
                MP.acceleratePower = power;
        }

        public void resetOldForce() {
            MP.oldForce = Vector3.zero;
        }

        private static Fn<GameObject> abs;

        /// <summary>
        /// Sets a sideways step perpendicular to oldForce, scaled so that |x|+|z| is 0.05. For
        /// example, oldForce (0,0,18.5) gives (-0.05,0,0). oldMoveStuff adds it to the position and
        /// shrinks it by 10% each step.
        /// </summary>
        private void slideRight() {
            if (MP.slideCooldown <= 0f) {
                MP.slideCooldown = 0.5f;
                MP.slideVect = new Vector3(-MP.oldForce.z, 0, MP.oldForce.x) * 0.05f / (Mathf.Abs(MP.oldForce.x) + Mathf.Abs(MP.oldForce.z));
            }
        }

        private void slideLeft() {
            if (MP.slideCooldown <= 0f) {
                MP.slideCooldown = 0.5f;
                MP.slideVect = new Vector3(-MP.oldForce.z, 0, MP.oldForce.x) * 0.05f / (Mathf.Abs(MP.oldForce.x) + Mathf.Abs(MP.oldForce.z));
            }
        }

        /// <summary>
        /// Works only while the ball is Playing and not busy. It marks the ball busy and fallen, so
        /// the camera uses the fall divisor and the rotation is frozen. At 0.9 s it shows a short
        /// teleport effect; at 1 s it either loses or resumes rolling.
        /// </summary>
        public void fall() {
            if (state != State.Playing) return;
            if (isBusy()) return;

            _ballMeta.fadeOutTrail(0);
            _ballMeta.actualBall.animation.Play("fall");

            // Turns the model to a fixed pose relative to the camera; PlayerJumpRollHandler uses
            // the same pose.
            _ballMeta.transform.rotation = camera.transform.localRotation;
            _ballMeta.transform.Rotate(new Vector3(50, 180, 0));
            _ballMeta.rigidbody.angularVelocity *= 0.4f;

            setBusy(true, true);
            ASync.WithDelay(0.9f, this, () => doTeleportEffect(0.1f));
            ASync.WithDelay(fallDuration, this, () => {
                // The state is checked again because the ball may have won or died during the
                // delay.
                if (state != State.Playing) return;
                if (doLose()) return;

                _ballMeta.actualBall.animation.Play("roll");
                _ballMeta.fadeInTrail(0);
                setBusy(false);
            });
        }

        /// <summary>
        /// Returns false when the level run says this player should not lose. Otherwise it records
        /// the death, fires the analytics event, spawns EndEffect in the player's world and layer,
        /// and sets Died. Callers use the true result to skip their recovery.
        /// </summary>
        private bool doLose() {
            if (!levelRun.shouldLose(this)) return false;

            // Registering death.
            var deathCount = GeneralInfo.registerDeath();
            // Because the check is >=, achieve is called again on every death from the 100th on.
            if (deathCount >= 100)
                Highscores.Highscores.Instance.achieve(Achievement.Die100Times);
            Analytics.instance.get.design.levelDied(new Level(levelRun.gameMode), transform.position, MP.fell);

            var endEffect = (GameObject) Instantiate(Resources.Load("EndEffect"), transform.position, Quaternion.identity);
            endEffect.transform.parent = world.transform;
            endEffect.setLayerRecursively(playerLayer);
            endEffect.selfDestructWhenNotInGame(0.02f);

            state = State.Died;
            return true;
        }

        /// <summary>
        /// The effect is moved to the ball's position every frame and tagged as world, then
        /// destroyed after destroyAfter seconds.
        /// </summary>
        public void doTeleportEffect(float destroyAfter = 1f) {
            var t = transform;
            var go = (GameObject) Instantiate(teleportEffect, t.position, Quaternion.identity);
            go.setLayerRecursively(playerLayer);
            go.everyFrame(() => go.transform.position = t.position);
            go.tag = GeneralInfo.TAG_WORLD;
            Destroy(go, destroyAfter);
        }

        public void shakeCamera() {
            shakeCooldown = 0.2f;
        }

        /// <summary>
        /// While cooldown is left, the camera is placed at a random offset of up to ±0.1 per axis
        /// around the given origin. On the step the cooldown expires, it snaps back to the origin.
        /// </summary>
        private void executeShake(Vector3 originPosition) {
            if (shakeCooldown > 0) {
                shakeCooldown -= Time.deltaTime;
                camera.transform.position = originPosition + new Vector3(UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f), UnityEngine.Random.Range(-0.1f, 0.1f));
                if (shakeCooldown <= 0)
                    camera.transform.position = originPosition;
            }
        }

        /// <summary>
        /// Runs once. It pushes along oldForce and adds five times oldForce to the velocity; with
        /// the starting oldForce that adds 5 along +z.
        /// </summary>
        public void startRolling() {
            if(rollingStarted) return;

            rollingStarted = true;

            var ballBody = rigidbody;
            ballBody.AddForce(MP.oldForce);
            ballBody.velocity += MP.oldForce * 5;

            if (_ballMeta.gameObject.activeInHierarchy) {
                _ballMeta.startRolling();
            }
        }

        /// <summary>
        /// spinMod is both the stepXZ decrement while busy and the decay of MP.gap in
        /// processRotation. degToSpin is the camera roll rate in degrees per second while steering.
        /// </summary>
        const float spinMod = 0.3f;
        const float degToSpin = 15f;
        void cameraFollowStuff() {
            // Once endCooldown has run out, the FOV is reset, the level run is told once and the
            // object is deactivated, which ends its FixedUpdate calls.
            if (MP.endCooldown <= 0) {
                MP.timeHasPassed = true;
                camera.fieldOfView = 60;
                if (!levelRunNotifiedAboutFinish) {
                    levelRunNotifiedAboutFinish = true;
                    levelRun.orbotFinished(this);
                    gameObject.SetActive(false);
                }
            } else {
                // After a win or a death: the renderer is hidden once, the cooldown counts down
                // and the camera drifts forward at 1.5 units per second.
                if (state != State.Playing) {
                    if (MP.viz) {
                        MP.viz = false;
                        renderer.enabled = false;
                    }

                    MP.endCooldown -= Time.deltaTime;
                    camera.transform.position += camera.transform.forward * 1.5f * Time.deltaTime;
                } else {
                    // Running lowers stepY toward 1. Being busy raises stepY toward 5 and lowers
                    // stepXZ toward 10.
                    if (MP.running) {
                        if (MP.stepY > 1)
                            MP.stepY -= 0.08f;
                    }
                    else if (MP.dontRotate && MP.stepY < 5) {
                        MP.stepY += 0.05f;
                        if (MP.stepXZ > 10) MP.stepXZ -= spinMod;
                    }

                    // When the ball is not busy, stepY eases a fifth of the way to 3 on each step
                    // and snaps once within 0.2. For example, 5 goes to 4.6, then to 4.28.
                    if (!MP.dontRotate && MP.stepY != 3) {
                        MP.stepY += (3 - MP.stepY) / 5f;
                        if (Mathf.Abs(MP.stepY - 3) < 0.2f) MP.stepY = 3;
                    }

                    if (!MP.dontRotate && MP.stepXZ != 22) {
                        MP.stepXZ += (22 - MP.stepXZ) / 5f;
                        if (Mathf.Abs(MP.stepXZ - 22) < 0.2f) MP.stepXZ = 22;
                    }

                    var ballVelocity = rigidbody.velocity;
                    Vector3 cameraTarget;
                    if (MP.running) {
                        cameraTarget = transform.position + transform.forward * MP.multi * 3;
                    }
                    else {
                        // Without running, the target is behind the ball along its velocity: 0.01
                        // along the direction plus velocity × 0.12 × multi^2.684, with the
                        // velocity capped to length 30. At speed 60 and multi 1, that is 3.6 units
                        // back.
                        cameraTarget = transform.position - ballVelocity / ballVelocity.magnitude * 0.01f -
                               ballVelocity / (ballVelocity.magnitude > 30 ? ballVelocity.magnitude / 30f : 1) * 0.12f * Mathf.Pow(MP.multi, 2.684f);
                    }

                    // The pull toward the target is at least 1 and grows with speed, three times
                    // faster after a fall. For example, speed 30 gives 2 normally and 6 after a
                    // fall.
                    var camMult = Mathf.Max(1, ballVelocity.magnitude / (MP.fell ? 5 : 15));

                    // Weighted average of the target and the current camera position. x and z
                    // weigh the target by camMult against 13, so camMult 1 moves the camera 1/14
                    // of the way per step. y aims at the ball height plus a lift of 2 when running
                    // or 0.9×camMult otherwise.
                    camera.transform.position = new Vector3((cameraTarget.x * camMult + camera.transform.position.x * 13) / (13 + camMult),
                        (transform.position.y * (Mathf.Max(1, camMult / 2)) + (MP.running ? 2 : 0.9f * camMult) + camera.transform.position.y * 18) / (18 + Mathf.Max(1, camMult / 2)),
                        (cameraTarget.z * camMult + camera.transform.position.z * 13) / (13 + camMult));

                    // FOV is seven times the per-axis distance sum between camera and ball,
                    // clamped to 60..100; a sum of 10 gives 70.
                    camera.fieldOfView = Mathf.Min(Mathf.Max(60, (Mathf.Abs(camera.transform.position.x - gameObject.transform.position.x) +
                                                                  Mathf.Abs(camera.transform.position.z - gameObject.transform.position.z) +
                                                                  Mathf.Abs(camera.transform.position.y - transform.position.y)) * 7), 100);

                    // After LookAt, the angles are blended as 2/3 old and 1/3 new. The ±360 shifts
                    // keep the blend from crossing the wrap: an old 355 and a new 5 become -5 and
                    // 5, giving about -1.7 instead of 238. Roll is kept from the old angle, so the
                    // steering roll survives.
                    var oldEuler = camera.transform.eulerAngles;
                    camera.transform.LookAt(transform.position + new Vector3(0f, 0f, 0f));
                    if (oldEuler.x < 50) {
                        if (camera.transform.eulerAngles.x > 310) oldEuler.x += 360;
                    }
                    else if (oldEuler.x > 210) {
                        if (camera.transform.eulerAngles.x < 150) oldEuler.x -= 360;
                    }
                    if (oldEuler.y < 50) {
                        if (camera.transform.eulerAngles.y > 310) oldEuler.y += 360;
                    }
                    else if (oldEuler.y > 210) {
                        if (camera.transform.eulerAngles.y < 150) oldEuler.y -= 360;
                    }
                    camera.transform.eulerAngles = new Vector3(((oldEuler.x * 2 + camera.transform.eulerAngles.x) / 3),
                        ((oldEuler.y * 2 + camera.transform.eulerAngles.y) / 3), oldEuler.z);

                    // The shake is applied after placement, around this step's chosen position.
                    executeShake(camera.transform.position);
                }
            }
        }
        /// <summary>
        /// Works only while Playing. The order matters: the slide and rotation come first, then
        /// friction and the push along the measured travel direction, then steering, boost and the
        /// start or stall checks.
        /// </summary>
        private void oldMoveStuff() {
            if (state != State.Playing) return;

            var ball = _ballMeta;
            // Add slide vect.
            ball.transform.position += MP.slideVect;
            MP.slideVect *= 0.9f;

            setInitialAccelerometerValues();
            if (MP.slideCooldown > 0)
                MP.slideCooldown -= Time.deltaTime;

            processRotation();

            if (MP.accelerateCooldown > 0) MP.accelerateCooldown -= Time.deltaTime;

            #region Friction stuff
            // Removes 1.2 × dt of the horizontal velocity on each step, which is 2.4% at a 0.02 s
            // step. Vertical speed is left alone.
            ball.transform.rigidbody.velocity += new Vector3(ball.transform.rigidbody.velocity.x * (-Time.deltaTime * 1.2f), 0, ball.transform.rigidbody.velocity.z * -Time.deltaTime * 1.2f);
            #endregion

            #region Gravity stuff
            if (MP.wormholed) {
                MP.wormholed = false;
                MP.oldPosition = ball.transform.position;
            }
            else {
                // While dontAcc is positive, the push is skipped and oldPosition stays put, so the
                // next push measures movement over the whole pause.
                if (MP.dontAcc <= 0) {
                    // oldForce becomes the horizontal movement since the last step, scaled to
                    // power; if there was no movement it stays zero. The push factor is 1 +
                    // (zMult-1)/2, so zMult 1.4 gives 1.2.
                    MP.oldForce = new Vector3(ball.transform.position.x - MP.oldPosition.x, 0, ball.transform.position.z - MP.oldPosition.z);
                    if (MP.oldForce.magnitude != 0)
                        MP.oldForce *= power / MP.oldForce.magnitude;
                    MP.oldPosition = ball.transform.position;
                    ball.rigidbody.AddForce(MP.oldForce * 52.5f * Time.deltaTime * ((MP.zMult - 1) / 2 + 1));
                }
                else MP.dontAcc -= Time.deltaTime;
            }
            #endregion

            #region Movement control
            var angle = 0f;
            // Tilt is read only off desktop. Samples are stored in a ring that wraps after index
            // 9, and doTiltStuff averages them.
            if (!Device.isDesktop) {
                angle = Input.acceleration.x * 90;
                if (!GeneralInfo.useTiltControls) angle = 0f;
                else {
                    MP.lastRotations[MP.lastInd] = angle;
                    MP.lastInd++;
                    if (MP.lastInd > 9) MP.lastInd = 0;
                }
            }
            // Player 0 can also steer by tilt. The force (z/2,0,-x/2) is perpendicular to
            // oldForce: for (0,0,18.5) it is (9.25,0,0), scaled up with speed and by the analog
            // stick size.
            if (Controls.moveRight(playerIndex, levelRun.gameMode.players) || (playerIndex == 0 && angle > 0)) {
                if (!GeneralInfo.useTiltControls || Device.gamepad) {
                    var mult = Controls.analogX != 0 ? Controls.analogX : 1;
                    ball.transform.rigidbody.AddForce(new Vector3(MP.oldForce.z / 2, 0, -MP.oldForce.x / 2) * 1.2f * (1f + ball.rigidbody.velocity.magnitude / 60) * Mathf.Abs(mult));
                    // The camera rolls at degToSpin per second until 30 degrees have built up.
                    if (MP.cameraAngle < 30) {
						camera.transform.eulerAngles -= new Vector3(0, 0, Time.deltaTime * degToSpin);
                        MP.cameraAngle += Time.deltaTime * degToSpin;
                    }
                }
                else {
                    // Tilt curve: baseAcc raised to |angle|^expAcc/powAcc, minus dedAcc, capped at
                    // maxAcc, then scaled up with speed. Here cameraAngle is set directly and the
                    // camera is not rotated.
                    var plusM = Mathf.Min(Mathf.Pow(GeneralInfo.baseAcc, Mathf.Pow(Mathf.Abs(angle), GeneralInfo.expAcc) / GeneralInfo.powAcc) - GeneralInfo.dedAcc, GeneralInfo.maxAcc) * 1.2f * (1f + ball.rigidbody.velocity.magnitude / 100f);
                    var force = new Vector3(MP.oldForce.z / 2, 0, -MP.oldForce.x / 2) * plusM;
                    MP.turnM = force.magnitude;
                    ball.transform.rigidbody.AddForce(force);
                    MP.cameraAngle = -20 * plusM;
                }
            }
            else if (Controls.moveLeft(playerIndex, levelRun.gameMode.players) || (playerIndex == 0 && angle < 0)) {
                if (!GeneralInfo.useTiltControls || Device.gamepad) {
                    var mult = Controls.analogX != 0 ? Controls.analogX : 1;
                    ball.transform.rigidbody.AddForce(new Vector3(-MP.oldForce.z / 2, 0, MP.oldForce.x / 2) * 1.2f * (1f + ball.rigidbody.velocity.magnitude / 60) * Mathf.Abs(mult));
                    if (MP.cameraAngle > -30) {
						camera.transform.eulerAngles += new Vector3(0, 0, Time.deltaTime * degToSpin);
                        MP.cameraAngle -= Time.deltaTime * degToSpin;
                    }
                }
                else {
                    var plusM = Mathf.Min(Mathf.Pow(GeneralInfo.baseAcc, Mathf.Pow(Mathf.Abs(angle), GeneralInfo.expAcc) / GeneralInfo.powAcc) - GeneralInfo.dedAcc, GeneralInfo.maxAcc) * 1.2f * (1f + ball.rigidbody.velocity.magnitude / 100f);
                    var force = new Vector3(-MP.oldForce.z / 2, 0, MP.oldForce.x / 2) * plusM;
                    MP.turnM = force.magnitude;
                    ball.transform.rigidbody.AddForce(force);
                    MP.cameraAngle = 20 * plusM;
                }
            }
            else {
                // With no steering, the roll eases back at 45 degrees per second; the Min keeps it
                // from overshooting zero. With tilt controls, it is simply zeroed.
                if (!GeneralInfo.useTiltControls) {
                    if (MP.cameraAngle < 0) {
						camera.transform.eulerAngles -= new Vector3(0, 0, Mathf.Min(Time.deltaTime * degToSpin * 3, -MP.cameraAngle));
                        MP.cameraAngle += Mathf.Min(Time.deltaTime * degToSpin * 3, -MP.cameraAngle);
                    }
                    else if (MP.cameraAngle > 0) {
						camera.transform.eulerAngles += new Vector3(0, 0, Mathf.Min(Time.deltaTime * degToSpin * 3, MP.cameraAngle));
                        MP.cameraAngle -= Mathf.Min(Time.deltaTime * degToSpin * 3, MP.cameraAngle);
                    }
                }
				else MP.cameraAngle = 0;
            }

            if (GeneralInfo.useTiltControls)
                doTiltStuff(angle);
            #endregion

            MP.multi = MP.zMult;

            // The boost is used once: the cooldown starts, the force is added along oldForce and
            // the request is cleared.
            if (MP.acceleratePower != 0) {
                MP.accelerateCooldown = 0.2f; // Can accelerate only times within 0.2 seconds.
                ball.transform.rigidbody.AddForce(MP.oldForce * MP.acceleratePower);
                MP.acceleratePower = 0;
            }

			// A started ball slower than 2.5 loses, when the level allows it. Its motion is zeroed
			// and the crash sound plays only once.
			if(ball.transform.rigidbody.velocity.magnitude < 2.5f && MP.started && levelRun.canDie) {
                if (doLose()) {
                    ball.rigidbody.velocity = new Vector3(0, 0, 0);
                    ball.rigidbody.angularVelocity = new Vector3(0, 0, 0);
                    ball.rigidbody.useGravity = false;
                    ball.collider.enabled = false;
                    if (GeneralInfo.soundOn && !MP.crashPlayed) {
                        MP.crashPlayed = true;
                        ((GameObject) Instantiate(Resources.Load("CrashSound"), ball.transform.position, Quaternion.identity)).audio.Play();
                    }
                }
			}
            else if (!MP.started) {
                // Before the start, the cooldown counts down, then the ball gets a +z kick of
                // force 70 plus 2 velocity and counts as started.
                MP.startedCooldown -= Time.deltaTime;
				
				if(MP.startedCooldown <= 0) {
					ball.transform.rigidbody.AddForce(0, 0, 70);
					ball.transform.rigidbody.velocity += new Vector3(0, 0, 2);
					MP.started = true;
				}
            }
        }
        /// <summary>
        /// Captures the tilt baseline once, while initialZ still holds -2 and the game is not
        /// paused. initialX holds the y reading.
        /// </summary>
        private void setInitialAccelerometerValues() {
            if (GeneralInfo.useTiltControls && (MP.initialZ == -2) && (Time.timeScale > 0)) {
                MP.initialZ = Input.acceleration.z;
                MP.initialX = Input.acceleration.y;
            }
        }
        /// <summary>
        /// Works on raw quaternion components. gap is 0.3 × the previous gap plus this step's
        /// change in rotation. When the ball is not busy, the rotation moves on by gap × dt × 40 ×
        /// zMult², which is 0.8 × gap at zMult 1 and a 0.02 s step, so the spin carries on.
        /// </summary>
        private void processRotation() {
            var ball = _ballMeta;
            #region Rotation
            if (MP.oldRot.x < 60) {
                if (ball.transform.localRotation.x > 660) MP.oldRot.x += 720;
            }
            if (MP.oldRot.y < 60) {
                if (ball.transform.localRotation.y > 660) MP.oldRot.y += 720;
            }
            if (MP.oldRot.z < 60) {
                if (ball.transform.localRotation.z > 660) MP.oldRot.z += 720;
            }
            if (MP.oldRot.x > 660) {
                if (ball.transform.localRotation.x < 60) MP.oldRot.x -= 720;
            }
            if (MP.oldRot.y > 660) {
                if (ball.transform.localRotation.y < 60) MP.oldRot.y -= 720;
            }
            if (MP.oldRot.z > 660) {
                if (ball.transform.localRotation.z < 60) MP.oldRot.z -= 720;
            }

            MP.gap = new Quaternion(MP.gap.x * spinMod + ball.transform.localRotation.x - MP.oldRot.x,
                MP.gap.y * spinMod + ball.transform.localRotation.y - MP.oldRot.y,
                MP.gap.z * spinMod + ball.transform.localRotation.z - MP.oldRot.z,
                MP.gap.w * spinMod + ball.transform.localRotation.w - MP.oldRot.w);

            if (!MP.dontRotate) {
                var mlt = 40 * Mathf.Pow(MP.zMult, 2);

                ball.transform.localRotation = new Quaternion(ball.transform.localRotation.x + MP.gap.x * Time.deltaTime * mlt,
                    ball.transform.localRotation.y + MP.gap.y * Time.deltaTime * mlt,
                    ball.transform.localRotation.z + MP.gap.z * Time.deltaTime * mlt,
                    ball.transform.localRotation.w + MP.gap.w * Time.deltaTime * mlt);
            }
            MP.oldRot = ball.transform.localRotation;
            #endregion
        }
        /// <summary>
        /// Forward or back tilt from the baseline sets zMult in 1..1.4. For example, initialZ -0.5
        /// and a current z of -0.8 give 0.3, so zMult is 1.3.
        /// </summary>
        private void doTiltStuff(float rotationAngle) {
            var plusAcc = 0f;

            if ((MP.initialX < 0) && (Input.acceleration.y > 0)) {
                plusAcc = 1f + MP.initialZ + (1f + Input.acceleration.z);
            }
            else {
                plusAcc = (Input.acceleration.z - MP.initialZ) * -1;
            }
            plusAcc = Mathf.Min(0.4f, plusAcc);
            plusAcc = Mathf.Max(0, plusAcc);
            MP.zMult = 1 + plusAcc;

            // The average already includes this step's sample. A sharp flick triggers a slide: for
            // example, an average of 0 and an angle of 45 calls slideLeft, and the mirror case
            // calls slideRight.
            var averageRotation = MP.lastRotations.Sum();
            averageRotation /= MP.lastRotations.Length;
            if ((averageRotation < 10) && (rotationAngle > 30) && ((rotationAngle - averageRotation) > 40)) {
				slideLeft();
			}
			if ((averageRotation > -10) && (rotationAngle < -30) && ((rotationAngle - averageRotation) < -40)) {
				slideRight();
			}
        }
    }
} 

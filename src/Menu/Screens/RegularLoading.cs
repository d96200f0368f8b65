/*
 * Loading screen that loads a level scene additively and then builds a split-screen setup with one
 * world copy, camera and orbot per player. Once the loading texture has been drawn, the scene load
 * starts, and afterSceneLoad runs one frame later. It calls initializeScene, which adds lights,
 * finds the tagged world, switches its textures, lowers nothing but raises fall colliders, and
 * builds each player's objects along with ghosts of the other players. The resulting GameResources
 * go to the next-screen factory. The static helpers can also be called on their own, and
 * cleanupResources destroys what orbotsFor created.
 */
using System;
using System.Linq;
using Newtonsoft.Json.Utilities;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

namespace Menu.Screens {
    internal class RegularLoading : Loading {
        private readonly Data.SceneLoadPreset scenePreset;
        /// <summary>
        /// Factory for the screen shown after loading; it receives the resources built by
        /// initializeScene.
        /// </summary>
        private readonly Fn<InGameRunningScreen.GameResources, ScreenBase> next;

        private static readonly Lazy<Material> _ghostMaterial =
            F.lazy(() => Resources.Load<Material>("ghost/mat_ghost"));
        private static Material ghostMaterial { get { return _ghostMaterial.get; } }
        
        public RegularLoading(
            Menu menu, 
            Fn<InGameRunningScreen.GameResources, ScreenBase> next, 
            Data.SceneLoadPreset scenePreset
        ) : base(menu, false) {
            this.next = next;
            this.scenePreset = scenePreset;

            // The main camera's skybox is cleared here, and each player camera gets its own skybox
            // material in playerCamera.
            Camera.main.GetComponent<Skybox>().material = null;
        }

        public override void OnEnter() {
            base.OnEnter();
        }

        /// <summary>
        /// For each orbot, destroys its camera's object and then the orbot itself.
        /// </summary>
        public static void cleanupResources(Orbot.InGameHandling[] orbots) {
            foreach (var orbot in orbots) {
                UnityEngine.Object.Destroy(orbot.camera.gameObject);
                UnityEngine.Object.Destroy(orbot.gameObject);
            }
        }

        internal static Material createSurroundings(int world) {
            // Worlds at or above the bonus index use set 4, and the others cycle 1, 2, 3: world 0
            // gives 1, world 2 gives 3, world 3 gives 1 again. The same index picks both the
            // lights prefab and the returned "gridas" skybox material.
            var lightIdx = world >= GeneralInfo.BONUS_WORLD_INDEX ? 4 : (world % 3) + 1;
            UnityEngine.Object.Instantiate(Resources.Load("Lights/lights" + lightIdx));

            return Resources.Load<Material>("gridas" + lightIdx);
        }

        protected override void onLoadingTextureRendered() {
            base.onLoadingTextureRendered();
            Application.LoadLevelAdditive(scenePreset.sceneName);
            // The additively loaded scene's objects are looked up only on the next frame, in
            // afterSceneLoad.
            ASync.NextFrame(afterSceneLoad);
        }

        private void afterSceneLoad() {
            var resources = initializeScene(scenePreset.players, scenePreset.world);

            cleanup();
            menu.screen = next(resources);
        }

        public static InGameRunningScreen.GameResources initializeScene(int players, int world) {
            var skyboxMaterial = createSurroundings(world);
            var worlds = new GameObject[players];

            // Takes the first object tagged as the world and throws IllegalStateException when
            // there is none.
            var originalWorld = GameObject.FindGameObjectWithTag(GeneralInfo.TAG_WORLD);
            if (!originalWorld) {
                throw new com.beltelor.TLPLib.IllegalStateException("Cannot find world by tag World");
            }

            // Textures are switched and fall colliders raised on the original before orbotsFor
            // clones it, so every player's copy inherits these changes.
            switchAssetsToWorld(originalWorld, world);
            var worldBottom = raiseBottomColliders(originalWorld);
            var orbots = orbotsFor(worlds, originalWorld, players, skyboxMaterial);

            return new InGameRunningScreen.GameResources(
                worlds
                , orbots
                , worldBottom
            );
        }

        /// <summary>
        /// Players are handled from last to first so that player 0, which keeps the original world,
        /// comes last. Every clone is thus made before the original's parts are renamed and moved
        /// to player 0's layer. Each clone takes back the original's name.
        /// </summary>
        private static Orbot.InGameHandling[] orbotsFor(GameObject[] worlds, GameObject world, int players, Material skyboxMaterial) {
            var orbots = new Orbot.InGameHandling[players];
            for (int playerIdx = players - 1; playerIdx >= 0; playerIdx--) {
                var layer = GeneralInfo.playerIdxToLayer(playerIdx);
                var camera = playerCamera(playerIdx, players, layer, skyboxMaterial);

                var orbot = 
                    ((GameObject)UnityEngine.Object.Instantiate(
                        Resources.Load("PlayerBall"), Vector3.zero, Quaternion.identity
                    )).GetComponent<Orbot.InGameHandling>();
                orbot.init(playerIdx, camera);
                createGhosts(orbot, playerIdx, players);
                orbots[playerIdx] = orbot;

                var worldForThisCycle = (
                    playerIdx == 0 ? world : world.locally(() => {
                        var go = (GameObject) UnityEngine.Object.Instantiate(world);
                        go.name = world.name;
                        return go;
                    })
                );
                worlds[playerIdx] = worldForThisCycle;

                // GetComponentsInChildren includes the root itself; every object in this player's
                // copy goes onto the player's layer, which is the only layer that player's camera
                // renders.
                foreach (var worldPart in worldForThisCycle.GetComponentsInChildren<Transform>().Select(a => a.gameObject)) {
                    worldPart.name += " | player " + playerIdx;
                    worldPart.layer = layer;
                }
            }
            return orbots;
        }

        private static Orbot.OrbotCamera playerCamera(int player, int players, int layer, Material skyboxMaterial) {
            var cam =
                ((GameObject)
                UnityEngine.Object.Instantiate(Resources.Load("Player Camera"))).
                    GetComponent<Orbot.OrbotCamera>();
            cam.gameObject.setLayerRecursively(layer);
            cam.skybox.material = skyboxMaterial;

            var camera = cam.camera;
            camera.name = "Player Camera " + player;

            // The culling mask is a single bit, so layer 9 gives 512. The depth one above the main
            // camera draws player views over it, and playerRect picks this player's part of the
            // screen.
            camera.cullingMask = (1 << layer);
            camera.gameObject.layer = layer;

            camera.transform.position = new Vector3(0f, 5f, -5f);
            camera.transform.eulerAngles = Vector3.zero;

            camera.depth = UnityEngine.Camera.main.depth + 1;
            camera.rect = Utils.Controls.playerRect(player, players, true);

            return cam;
        }

        /// <summary>
        /// Adds a ghost of this orbot on every other player's layer. With 3 players, player 1's
        /// orbot gets ghosts on the layers of players 0 and 2, so each player sees the others as
        /// ghosts, giving players * (players - 1) ghosts in all.
        /// </summary>
        private static void createGhosts(Orbot.InGameHandling orbot, int player, int players) {
            for (int ghostPlayer = 0; ghostPlayer < players; ghostPlayer++) {
                if (ghostPlayer != player) {
                    createGhost(orbot, ghostPlayer);
                }
            }
        }

        /// <summary>
        /// The ghost is a copy of the orbot's actual ball, drawn with the ghost material and placed
        /// on the viewing player's layer.
        /// </summary>
        private static void createGhost(Orbot.InGameHandling orbot, int player) {
            var actualBall = orbot._ballMeta.actualBall;
            
            var ghost = (GameObject)UnityEngine.Object.Instantiate(actualBall);
            ghost.name = string.Format("Ghost of p{0} for p{1}", orbot.playerIndex, player);
            ghost.setLayerRecursively(GeneralInfo.playerIdxToLayer(player));

            var rendererGo = ghost.GetComponent<robotRenderer>().rendererGameObject;
            rendererGo.renderer.material = ghostMaterial;
            
            var aTrans = actualBall.transform; var aAnim = actualBall.animation;
            var aRendr = orbot.renderer;
            var gTrans = ghost.transform; var gAnim = ghost.animation; gAnim.Play("roll");

            // Each frame, the callback destroys the ghost and returns false once the source ball
            // is gone or its renderer is disabled; otherwise it returns true.
            ghost.everyFrame(delegate {
                // destroying when orbot dies or stops being rendered
                if (!actualBall || !aRendr.enabled) {
                    UnityEngine.Object.Destroy(ghost);
                    return false;
                }

                gTrans.position = aTrans.position;
                gTrans.rotation = aTrans.rotation;
                // Copies the first animation the source is playing, or "roll" if none is playing,
                // at the source's time with speed 0. The ghost's pose is thus set from the source
                // every frame rather than advancing on its own.
                var playingAnimation = aAnim.Cast<AnimationState>().FirstOrDefault(state => aAnim.IsPlaying(state.name));
                var curAnimName = playingAnimation ? playingAnimation.name : "roll";
                gAnim.Play(curAnimName);
                gAnim[curAnimName].time = aAnim[curAnimName].time;
                gAnim[curAnimName].speed = 0; // freeze

                return true;
            });
        }

        private static void switchAssetsToWorld(GameObject worldObj, int world) {
            foreach (var switchTexture in worldObj.GetComponentsInChildren<SwitchTextureByWorld>()) {
                switchTexture.init(world);
            }
        }

        /// <summary>
        /// The new bottom is the lowest bound of all colliders other than fall colliders, minus 5.
        /// Any fall collider below it is moved up to it. For example, a lowest bound of -3 gives
        /// -8: a fall collider at y = -20 moves to -8, while one at -6 stays. LINQ Min throws if
        /// there are no such colliders. The value returned becomes the world bottom in
        /// GameResources.
        /// </summary>
        private static float raiseBottomColliders(GameObject world) {
            var bottoms = world.GetComponentsInChildren<FallOnColide>();
            var minBottomY = (
                world.GetComponentsInChildren<Collider>()
                .Where(a => a.GetComponent<FallOnColide>() == null)
                .Min(a => a.bounds.min.y)
            ) - 5;

            var bottomsToUpdate = (
                bottoms.Select(bottom => bottom.transform)
                .Where(bTrans => bTrans.position.y < minBottomY)
            );
            foreach (var bottomTransform in bottomsToUpdate) {
                bottomTransform.setPosition(y: F.some(minBottomY));
            }

            return minBottomY;
        }
    }
}

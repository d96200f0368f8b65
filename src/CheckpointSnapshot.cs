/*
 * Keeps an inactive copy of a player's world so it can later be swapped back in, with a
 * frozen-screenshot and 3-2-1 countdown transition. apply starts the copy through makeSnapshot,
 * which clones the whole hierarchy at once when the source root has a
 * CheckpointSinglePassCloneFlag, or otherwise copies a few children per frame; the returned future
 * resolves only once the copy is finished. restore needs that finished copy: it destroys the live
 * world, briefly shows the snapshot to screenshot it, clones the snapshot again so the stored copy
 * stays reusable, and runs the countdown alongside. When both the clone and the countdown are
 * done, the clone is activated as the new currentWorld.
 */
using System;
using com.beltelor.TLPLib;
using com.beltelor.TLPLib.Functional;
using Menu;
using UnityEngine;
using Utils;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Reactive;
using Orbot;

// This class does some copy magic :3
public class CheckpointSnapshot {
    /// <summary>
    /// Seconds a countdown number takes to slide in, and again to slide out; with the 0.3 s pause
    /// each number takes 0.2 + 0.3 + 0.2 = 0.7 s, so three numbers take about 2.1 s.
    /// </summary>
    private const float countdownNumberTime = 0.2f;
    private const float countdownNumberPauseTime = 0.3f;
    
    public readonly int playerIndex;
    /// <summary>
    /// Completes when copying is done; restore and destroy throw if they are called before that.
    /// </summary>
    private readonly Future<GameObject> snapshottedWorld;
    public readonly com.beltelor.tracker.Data data;
    public readonly float timestamp;
    /// <summary>
    /// Backing field for snapshotsGo, the shared parent of every snapshot copy.
    /// </summary>
    private static GameObject _snapshotsGo;

    /// <summary>
    /// Private so callers go through apply, which exposes the snapshot only after its copy
    /// completes; copying starts right here, and timestamp records creation time.
    /// </summary>
    private CheckpointSnapshot(
      int playerIndex, GameObject currentWorld, GameObject worldToSnapshot, 
      com.beltelor.tracker.Data data, int batchSize
    ) {
        this.currentWorld = currentWorld;
        this.playerIndex = playerIndex;
        this.data = data;
        timestamp = Time.time;
        // The copy and all of its children are moved to the layer derived from the player index.
        var layer = GeneralInfo.playerIdxToLayer(playerIndex);
        var name = "World Snapshot (player: " + playerIndex + ", snapshot @ " + timestamp + ")";
        snapshottedWorld = makeSnapshot(worldToSnapshot, batchSize, layer, name);
    }

    /// <summary>
    /// Prefabs are loaded once when the class is first used; doCountdown plays them in array order.
    /// </summary>
    private static readonly GameObject[] countdownGos = {
        Resources.Load<GameObject>("numbers/number3"), 
        Resources.Load<GameObject>("numbers/number2"), 
        Resources.Load<GameObject>("numbers/number1"), 
    };

    private static GameObject snapshotsGo {
        get {
            // Unity's bool conversion is false for a destroyed object, so the parent is recreated
            // if the previous one was destroyed.
            if (!_snapshotsGo) {
                _snapshotsGo = new GameObject("Snapshots");
                _snapshotsGo.selfDestructWhenNotInGame();
            }
            return _snapshotsGo;
        }
    }

    /// <summary>
    /// Live world that restore destroys and then replaces with a fresh clone of the snapshot.
    /// </summary>
    public GameObject currentWorld { get; private set; }

    public static Future<CheckpointSnapshot> apply(
      int playerIndex, GameObject currentWorld, GameObject worldToSnapshot, 
      com.beltelor.tracker.Data data, int batchSize
    ) {
        var snapshot = new CheckpointSnapshot(playerIndex, currentWorld, worldToSnapshot, data, batchSize);
        // The future resolves with the snapshot itself rather than the copied GameObject.
        return snapshot.snapshottedWorld.map(_ => snapshot);
    }

    // ReSharper disable SuggestBaseTypeForParameter
    private static Future<GameObject> makeSnapshot(
      GameObject worldToSnapshot, int batchSize, int layer,
      string snapshotName
    ) {
        GameObject snapshottedWorld;
        var f = new FutureImpl<GameObject>();
        
        // The flag on the source root selects the one-frame clone; without it, an empty root is
        // made here and children are copied over later frames.
        var singlePass = worldToSnapshot.GetComponent<CheckpointSinglePassCloneFlag>();
        if (singlePass != null) {
            snapshottedWorld = (GameObject) UnityEngine.Object.Instantiate(worldToSnapshot);
            snapshottedWorld.name = snapshotName;
            
        }
        else {
            // Root gets the source's tag and transform; its children are added by the per-frame
            // loop below.
            snapshottedWorld = new GameObject(snapshotName) {
                tag = worldToSnapshot.tag
            };
            var cTrans = worldToSnapshot.transform;
            var snapshotTrans = snapshottedWorld.transform;
            snapshotTrans.position = cTrans.position;
            snapshotTrans.rotation = cTrans.rotation;
            snapshotTrans.localScale = cTrans.localScale;
        }

        var sTrans = snapshottedWorld.transform;
        // Parenting under the shared root and deactivating keep the copy hidden and inert until
        // restore activates it.
        sTrans.parent = snapshotsGo.transform;
        snapshottedWorld.setLayerRecursively(layer);
        snapshottedWorld.SetActive(false);
        
        // A one-frame clone is already complete, so the future resolves immediately.
        if (singlePass != null) {
            f.completeSuccess(snapshottedWorld);
        }
        else {
            var cTrans = worldToSnapshot.transform;
            var idx = 0;
            // Runs once per frame for as long as the delegate returns true; idx is captured by the
            // closure, so copying resumes where the previous frame stopped.
            ASync.EveryFrame(delegate {
                // If the source is destroyed mid-copy, the partial copy is destroyed and the loop
                // stops; the future then never completes.
                if (!cTrans) {
                    GameObject.Destroy(snapshottedWorld);
                    return false;
                }
                // Example: 12 children with batchSize 5 copy children 0–4, then 5–9, then 10–11,
                // finishing on the third frame.
                var until = Math.Min(idx + batchSize, cTrans.childCount);
                for(; idx < until; idx++) {
                    var child = cTrans.GetChild(idx).gameObject;
                    var newChild = (GameObject) UnityEngine.Object.Instantiate(child);
                    var nTrans = newChild.transform;
                    var childTrans = child.transform;
                    // Parent first, then copy the local values, so each child keeps the same
                    // placement relative to the root as it had in the source.
                    nTrans.parent = sTrans;
                    nTrans.localPosition = childTrans.localPosition;
                    nTrans.localRotation = childTrans.localRotation;
                    nTrans.localScale = childTrans.localScale;

                    nTrans.gameObject.setLayerRecursively(layer);
                }

                // childCount is read again each frame; a source with no children finishes on the
                // first frame.
                var done = idx == cTrans.childCount;
                if (done) {
                    f.completeSuccess(snapshottedWorld);
                }
                return !done;
            });
        }

        return f;
    }
    // ReSharper restore SuggestBaseTypeForParameter

    public Future<Unit> restore(InGameHandling orbot) {
        // pureValue is empty until copying finishes, and restoring then throws.
        return snapshottedWorld.pureValue.fold(
          () => {
          throw new IllegalStateException("Cannot restore world which has not finished snapshotting!");
          },
          sWorld => {
            // Checkpoints are told before DestroyImmediate, so the old world is gone within this
            // frame before the snapshot is shown.
            if (currentWorld) {
                foreach (var checkpoint in currentWorld.GetComponentsInChildren<Checkpoint>()) {
                    checkpoint.prepareForDestroy();
                }
                GameObject.DestroyImmediate(currentWorld);
            }
            
            // Format arguments are out of order: the restoring player index ({3}) comes first,
            // then snapshot player, snapshot time and restore time.
            var worldName = string.Format("World | player {3} [snapshot player:{0} time:{1} restored:{2}]", 
              playerIndex, timestamp, Time.time, orbot.playerIndex
            );
            
            // lastRestore is stamped here and again when the new world is finally activated.
            orbot.lastRestore = Time.time;

            // Activating the snapshot is what lets makeScreenshot capture it after the camera's
            // next render.
            sWorld.SetActive(true);
            // Sets checkpoint back before we would deactivate our new world.            
            data.set(orbot);

            return makeScreenshot(orbot, sWorld).flatMap(_ => {
                sWorld.SetActive(false); // restore level state to previous one
                // Cloning the snapshot again (5 children per frame, same layer) leaves the stored
                // copy untouched for later restores.
                var nw = makeSnapshot(sWorld, 5, sWorld.layer, worldName);
                nw.onSuccess(world => {
                  orbot.world = world;
                  // The clone is detached from the shared snapshots parent.
                  world.transform.parent = null;
                  currentWorld = world;
                  // Since we didn't want to restore to previous level completely, we need to
                  // destroy this level once we're done.
                  ASync.EveryFrame(() => {
                    // While on the in-game screen, keeps polling until the world is activated; if
                    // the menu leaves that screen first, the clone is destroyed and polling stops.
                    var ret = Menu.MenuBehaviour.menu.screen is InGameScreen;
                    if (!ret) GameObject.Destroy(world);
                    return ret && !world.activeSelf;
                  });
                });
                // Countdown starts at the same time as the clone, so the two overlap.
                var countdown = doCountdown(orbot);
                // zip waits for both the clone and the countdown before the map below runs.
                return nw.zip(countdown);
            }).map(t => {
                var world = t._1;
                orbot.lastRestore = Time.time;
                world.SetActive(true);
                orbot.doTeleportEffect();
                return F.unit;
            });
        }
      );
    }

    public void destroy() {
        // Destroys the stored copy; throws if it is still being copied.
        snapshottedWorld.pureValue.voidFold(() => {
          throw new IllegalStateException("Cannot destroy snapshot which is being copied right now!");
        }, GameObject.Destroy);
    }

    public override string ToString() {
        // Prints "destroyed" for either world when its Unity object no longer exists.
        return "Snapshot[current:"+(currentWorld ? currentWorld.name : "destroyed") + ", " + 
            "snapshotted:" + snapshottedWorld.pureValue.map(world => world ? world.name : "destroyed") + "]";
    }

    /// <summary>
    /// Copies the pixels of this player's viewport into a texture and stretches it over the
    /// screenshot quad at depth z, so a frozen image fills the camera's view.
    /// </summary>
    private static void fakeWorld(InGameHandling orbot, float z) {
        var viewportCameraRect = orbot.camera.rect;
        // Viewport fractions become pixels; e.g. a rect of (0.5, 0, 0.5, 1) on 1920×1080 gives
        // (960, 0, 960, 1080).
        var cameraRect = new Rect(
          viewportCameraRect.xMin * Screen.width, viewportCameraRect.yMin * Screen.height, 
          viewportCameraRect.width * Screen.width, viewportCameraRect.height * Screen.height
        );
        var screenshotTexture = new Texture2D((int)cameraRect.width, (int)cameraRect.height, TextureFormat.RGB24, false);
        // ReadPixels reads the active render target, which is why this runs from a post-render
        // callback.
        screenshotTexture.ReadPixels(cameraRect, 0, 0);
        screenshotTexture.Apply();
        
        // We move it into correct place.
        var quad = orbot.orbotCamera.screenshotQuad;
        var quadTrans = quad.transform;
        quad.SetActive(true);
        quad.layer = orbot.playerLayer;
        quad.renderer.material.mainTexture = screenshotTexture;

        // The quad is centred on the view and scaled to the world-space width and height of the
        // viewport edges at depth z, so it covers the view exactly.
        var middle = orbot.camera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, z));
        quadTrans.position = middle;
        quadTrans.localRotation = Quaternion.identity;
        var bottomLeft = orbot.camera.ViewportToWorldPoint(new Vector3(0, 0, z));
        var topLeft = orbot.camera.ViewportToWorldPoint(new Vector3(0, 1, z));
        var topRight = orbot.camera.ViewportToWorldPoint(new Vector3(1, 1, z));
        var screenW = (topRight-topLeft).magnitude;
        var screenH = (topLeft-bottomLeft).magnitude;
        quadTrans.localScale = new Vector3(screenW, screenH);
    }

    /// <summary>
    /// Resolves after the first render with the world active: it captures the frame, hides the
    /// player object and the world, and then completes.
    /// </summary>
    private static Future<Unit> makeScreenshot(InGameHandling orbot, GameObject world) {
        var f = new FutureImpl<Unit>();
        ASync.EveryFrame(delegate {
            // Polling continues while the world is inactive; once it is active, one post-render
            // callback is queued and polling stops.
            if (world.activeSelf) {
                ASync.NextPostRender(orbot.camera, delegate {
                    fakeWorld(orbot, 1.65f);
                    orbot.gameObject.SetActive(false);
                    world.SetActive(false);
                    f.completeSuccess(F.unit);
                });
            }
            return !world.activeSelf;
        });
        return f;
    }

    private static Future<Unit> doCountdown(InGameHandling orbot) {
        var f = new FutureImpl<Unit>();
        var camera = orbot.camera;
        // Numbers shrink on narrow viewports, e.g. a width of 0.5 gives 0.5 / 0.55 ≈ 0.91; at 0.55
        // or wider the scale is capped at 1.
        var scale = Math.Min(camera.rect.width / 0.55f, 1);
        Func<float, GoTweenConfig> tweenConfig = x => new GoTweenConfig()
            .setEaseType(GoEaseType.ExpoInOut)
            .vector3XProp("localPosition", x);
        
        // We need to keep a reference or subscription gets destroyed.
        // ReSharper disable once NotAccessedVariable
        ISubscription subscription = null;
        // On completion the quad is hidden, the player object is shown again, the roll animation
        // restarts from zero, and the future resolves; this is skipped if orbot has been
        // destroyed.
        var tweenChain = new GoTweenChain(new GoTweenCollectionConfig().onComplete(_ => {
            subscription.unsubscribe();
            if (!orbot) return;
            orbot.orbotCamera.screenshotQuad.SetActive(false);
            orbot.gameObject.SetActive(true);
            var anim = orbot._ballMeta.actualBall.animation;
            anim.Play("roll");
            anim["roll"].time = 0;
            f.completeSuccess(F.unit);
        }));
        tweenChain.autoRemoveOnComplete = true;
        
        // The chain pauses and resumes with the game's pause state; the subscription is assigned
        // before play, so onComplete can unsubscribe it.
        subscription = LevelState.gamePauseEvent.subscribe(isPaused => {
            if (isPaused) tweenChain.pause();
            else tweenChain.play();
        });
            
        var layer = GeneralInfo.playerIdxToLayer(orbot.playerIndex);
        // Creating countdown numbers
        for (var i = 0; i < countdownGos.Length; i++) {
            var go = (GameObject) UnityEngine.Object.Instantiate(countdownGos[i]);            
            go.layer = layer;
            var trans = go.transform;
            trans.parent = camera.transform;
            trans.localPosition = new Vector3(5.5f, 0, 1.5f);
            trans.localRotation = go.transform.rotation;
            trans.localScale *= scale;
            
            tweenChain.append(new GoTween(go.transform, countdownNumberTime, tweenConfig(0), delegate {
                var pSys = go.GetComponent<ParticleSystem>();
                if (pSys != null) pSys.Play();
            }));
            tweenChain.appendDelay(countdownNumberPauseTime);
            tweenChain.append(new GoTween(go.transform, countdownNumberTime, tweenConfig(-5.5f), 
              _ => UnityEngine.Object.Destroy(go)));
        }
        tweenChain.play();
        
        // Leaving the in-game screen forces the chain to complete, which runs onComplete right
        // away.
        ASync.EveryFrame(() => {
            var ret = MenuBehaviour.menu.screen is InGameScreen;
            if (!ret) {
              tweenChain.complete();
            }
            return ret;
        });
        return f;
    }
}

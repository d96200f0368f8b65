/*
 * Captures and restores per-player respawn snapshots when a player passes through a checkpoint
 * trigger. Snapshots live in a static array shared by every checkpoint, one slot per player index,
 * with null meaning none. Each instance's Start polls until the menu shows a `LevelRun`, then
 * installs the respawn callbacks into `LevelRun.onLose` if no handler is set yet. Entering the
 * trigger plays effects and, unless the player restored under 2 seconds ago or a capture is
 * running, snapshots every player asynchronously.
 */
using Menu;
using Menu.Screens;
using Orbot;
using com.beltelor.tracker;
using com.beltelor.TLPLib;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

[RequireComponent(typeof (AudioSource))]
public class Checkpoint : MonoBehaviour {
  static readonly CheckpointSnapshot[] snapshots = new CheckpointSnapshot[GeneralInfo.MAX_PLAYERS];

  [SerializeField]
  private ParticleSystem particles;

  [SerializeField]
  private ParticleSystem passParticles;

  [SerializeField]
  private GameObject cube;

  private GoTweenChain tweenChain;

  private AudioSource audioSource;

  /// <summary>
  /// Shared guard that blocks a new capture until all futures of the current one complete.
  /// </summary>
  static bool snapshotInProgress = false;

  public static bool hasSnapshots
    { get {
      for (var i = 0; i < snapshots.Length; i++)
        if (hasSnapshotFor(i)) return true;
      return false;
    } }

  public static bool hasSnapshotFor(int playerIndex) {
    return snapshots[playerIndex] != null;
  }

  public static void clearSnapshots() {
    for (var i = 0; i < snapshots.Length; i++) {
      clearSnapshot(i);
    }
    Array.Clear(snapshots, 0, snapshots.Length); // Clearing with destroy is not enough :(
  }

  /// <summary>
  /// Destroys the snapshot before nulling its slot so its resources are released.
  /// </summary>
  public static void clearSnapshot(int playerIndex) {
    if (snapshots[playerIndex] != null) {
      snapshots[playerIndex].destroy();
      snapshots[playerIndex] = null;
    }
  }

  void Awake() {
    audioSource = GetComponent<AudioSource>();
    var boxCollider = GetComponent<BoxCollider>();

    particles.transform.setScale(
      x: F.some(boxCollider.size.x),
      y: F.some(boxCollider.size.y));
    // Two ping-pong iterations: the cube shrinks to scale 0 over 1 second, then grows back.
    tweenChain = new GoTweenChain(new GoTweenCollectionConfig().setIterations(2, GoLoopType.PingPong));
    tweenChain.append(new GoTween(cube.transform, 1f,
      new GoTweenConfig().scale(0).setEaseType(GoEaseType.ExpoOut)));
  }

  void OnDestroy() {
    tweenChain.destroy();
  }

  void Start() {
    StartCoroutine(waitForLevelRun());
  }

  static IEnumerator waitForLevelRun() {
    LevelRun screen;
    // Checks once per frame until the current menu screen is a `LevelRun`.
    do {
      var menu = MenuBehaviour.menu;
      screen = menu != null ? menu.screen as LevelRun : null;
      yield return null;
    } while (screen == null);

    // Only the first checkpoint to get here installs the handler; later ones keep it.
    if (LevelRun.onLose.isEmpty) {
      LevelRun.onLose = F.some(new LevelRun.OnLoseHandler(
        canAnyoneRespawn,
        canPlayerRespawn,
        handleDeath
      ));
    }
  }

  void OnTriggerEnter(Collider otherCollider) {
    if (otherCollider.tag != GeneralInfo.TAG_PLAYER) return;
    var orbot = otherCollider.GetComponent<InGameHandling>();
    passParticles.Stop();
    passParticles.Play();
    tweenChain.restart();
    if (GeneralInfo.soundOn) {
      audioSource.Play();
    }

    // Example: restored at time 10, entering at 11.5 gives 1.5, so no snapshot is taken.
    var timeSinceLastRestore = Time.time - orbot.lastRestore;
    if (timeSinceLastRestore > 2) { // Stop MassDeath
      if (!snapshotInProgress)
        createSnapshot(orbot);
    }
  }

  /// <summary>
  /// Pauses the tween and rewinds it to its start.
  /// </summary>
  public void prepareForDestroy() {
    tweenChain.pause();
    tweenChain.goTo(0);
  }

  static bool canAnyoneRespawn() {
    return hasSnapshots;
  }

  static bool canPlayerRespawn(InGameHandling orbot) {
    return hasSnapshotFor(orbot.playerIndex);
  }

  static void handleDeath(InGameHandling orbot) {
    if (!hasSnapshotFor(orbot.playerIndex))
      throw new IllegalStateException("Cannot respawn " + orbot + ", no snapshot!");
    snapshots[orbot.playerIndex].restore(orbot);
  }

  static Future<CheckpointSnapshot[]> createSnapshot(InGameHandling checkpointOrbot) { // creates snapshot of whole level!
    snapshotInProgress = true;
    // Only the first `players` slots are refreshed.
    var players = checkpointOrbot.levelRun.gameMode.players;

    var futures = Enumerable.Range(0, players).Select(playerIdx => {
      var playerOrbot = checkpointOrbot.levelRun.orbots[playerIdx];
      var future = CheckpointSnapshot.apply(
        playerIdx, playerOrbot.world, checkpointOrbot.world, com.beltelor.tracker.Data.init(checkpointOrbot),
        6 / Mathf.Max(1, players/2)
      );
      future.onSuccess(snapshot => {
        // Frees any older snapshot for this player before the new one takes its slot.
        clearSnapshot(playerIdx);
        snapshots[playerIdx] = snapshot;
      });
      return future;
    });
    var waitForAll = Future.sequence(futures);
    // Clears the guard once the combined future completes, allowing the next capture.
    waitForAll.onComplete(_ => { snapshotInProgress = false; });
    return waitForAll;
  }
}

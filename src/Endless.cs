/*
 * Builds an endless track ahead of the rolling player. Whenever the player comes within 50 units
 * of the build cursor, Update decides on the next piece, createPiece instantiates it under a
 * shared Track root, and createPlatform advances the cursor and heading using the piece's
 * presetInfo. The level rises with play time, which switches the prefab pool and places a gate;
 * passing through the gate changes the skybox. Spawned objects beyond 18 are destroyed oldest
 * first, and dropping below a depth that follows the lowest collider ends the run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Random = UnityEngine.Random;
using Utils;
using com.beltelor.TLPLib.Extensions;
using com.beltelor.TLPLib.Functional;

public class Endless : MonoBehaviour
{
  const int PREFABS_IN_SCENE = 18;
  const int MAX_LEVEL = 4;

  /// <summary>
  /// Per-level prefab pools; the skyboxes and the score card are static and loaded once from
  /// Resources.
  /// </summary>
  public class Assets {
    public static readonly Material[] skyboxes = 
      F.arrayFill(GeneralInfo.SKYBOX_COUNT, level => 
        Resources.Load<Material>("gridas" + (level + 1)));
    public readonly GameObject[] world1Prefabs, world2Prefabs, world3Prefabs, allPrefabs;
    public readonly GameObject gates;
    public static readonly CardScript scoreBeatenCard;

    public Assets(GameObject[] world1Prefabs, GameObject[] world2Prefabs, GameObject[] world3Prefabs, GameObject gates) {
      this.world1Prefabs = world1Prefabs;
      this.world2Prefabs = world2Prefabs;
      this.world3Prefabs = world3Prefabs;
      this.gates = gates;
      this.allPrefabs = world1Prefabs.concat(world2Prefabs, world3Prefabs);
    }

    static Assets() {
      scoreBeatenCard = Resources.Load<GameObject>("game_card").GetComponent<CardScript>();
    }

    /// <summary>
    /// Levels 1 to 3 use their own world set, level 4 uses all three combined, and any other level
    /// throws.
    /// </summary>
    public GameObject[] worldPrefabs(int level) {
      return
          level == 1 ? world1Prefabs 
        : level == 2 ? world2Prefabs
        : level == 3 ? world3Prefabs
        : level == MAX_LEVEL ? allPrefabs
        : F.throws<GameObject[]>(new ArgumentException("1 <= level (" + level + ") <= 4"));
    }
  }
  
  private GameObject root;
  public void initialize(Assets assets) {
    this.assets = assets;
  }

  private Assets assets;
  /// <summary>
  /// The build cursor in whole units where the next piece goes; direction is the ground heading,
  /// and its y component stands for world z.
  /// </summary>
  private int currentZ = +5;
  private int currentX;
  private int currentY = -1;
  private Vector2 direction = new Vector2(0, 1);

  private bool teleported, first = true, pipe, prefab, turn, jump, createGate;
  private int level = 1, turnCooldown,jumpCooldown;


  void Start()
  {
    root = new GameObject("Track");
    transform.parent = root.transform;
    Camera.main.transform.position = new Vector3(0, 7, -3);
    Camera.main.transform.localEulerAngles = new Vector3(0, 0, 0);
    refreshGrid();
  }

  readonly Queue<GameObject> objectsToDestroy = new Queue<GameObject>();


  /// <summary>
  /// collided ends the run, and lowY is the death depth, which only moves down.
  /// </summary>
  bool collided;
  float dieCooldown = 3;
  float lowY = -10;

  void refreshGrid() {
    Camera.main.GetComponent<Skybox>().material = Assets.skyboxes[level-1];
  }

  /// <summary>
  /// The skybox changes on passing a gate, not at the moment the level rises.
  /// </summary>
  void OnTriggerEnter(Collider other) {
    if (other.CompareTag(GeneralInfo.TAG_ENDLESS_GATE)) refreshGrid();
  }

  /// <summary>
  /// Places the player 6 units behind and 4 above the cursor, moving at speed 10 along the heading
  /// with no spin.
  /// </summary>
  void teleport() {
    transform.localScale = new Vector3(1, 1, 1);
    transform.position = new Vector3(currentX, currentY, currentZ) + new Vector3(-6 * direction.x, 4, -6 * direction.y);
    Debug.Log(transform.position);
    rigidbody.velocity = new Vector3(direction.x, 0, direction.y) * 10f;
    Debug.Log(rigidbody.velocity);
    rigidbody.angularVelocity = Vector3.zero;
    teleported = true;
    Camera.main.transform.position = transform.position + new Vector3(0, 1, 0) - transform.forward;
    refreshGrid();
  }

  void Update()
  {
    // After a death only the cooldown keeps running, and nothing more is built.
    if (collided) {
      if(dieCooldown > 0) dieCooldown -= Time.deltaTime;
      return;
    }
    if (transform.position.y < lowY) collided = true;

    if (Input.GetKeyDown(KeyCode.Escape)) {
        Application.Quit();
    }

    // At levelTime 250 the target is 1 + 2 = 3, so level climbs one step per frame up to 3; it
    // never goes past 4.
    if (level < MAX_LEVEL && level < 1 + Mathf.FloorToInt(LevelState.levelTime / 100)) {
      level++;
      // Inside a pipe, the next build places the pipe exit and the gate follows it.
      createGate = true;
    }

    // Builds once the player is within 50 units of the cursor along the current heading.
    if (direction.y > 0 && transform.position.z > currentZ - 50
        || direction.y < 0 && transform.position.z < currentZ + 50
        || direction.x > 0 && transform.position.x > currentX - 50
        || direction.x < 0 && transform.position.x < currentX + 50)
    {
      // The first build and any build after a special choice stay plain; jump, prefab and turn are
      // read only here.
      if (jump || prefab || first || turn || teleported)
      {
        jump = prefab = turn = false;
        jumpCooldown = 2;
        
      }
      else switch (Random.Range(1, 10))
      {
        // Integer Random.Range gives 1 to 9, so each special case has a one-in-nine chance, and 4
        // to 9 change nothing.
        case 1:
          if(jumpCooldown <= 0) jump = true;
          break;
        case 2:
          prefab = true;
          break;
        case 3:
          if (turnCooldown <= 0)
          {
            turn = true;
            turnCooldown = 5;
          }
          break;
      }

      if(turnCooldown>0) turnCooldown--;
      if(jumpCooldown > 0) jumpCooldown--;
      
      createPlatform();

      while(objectsToDestroy.Count > PREFABS_IN_SCENE) {
        Destroy(objectsToDestroy.Dequeue());
      }
    }
    first = false;
  }

  /// <summary>
  /// Rotates direction-dependent settings into the piece's heading. With heading (1,0), a lift
  /// vector (x,y,z) becomes (z,y,-x), and side movement swaps axes.
  /// </summary>
  void handleInsideObjects(GameObject piece) {
    var liftUps = piece.GetComponentsInChildren<LiftUp>();
    foreach (var liftUp in liftUps) {
      var l = liftUp.vectorToLift;
      liftUp.vectorToLift =
        new Vector3(
          l.x * direction.y + l.z * direction.x,
          l.y,
          l.z * direction.y - l.x * direction.x
        );
    }
    var moveToSidesArray = piece.GetComponentsInChildren<MoveToSides>();
    foreach (var mts in moveToSidesArray) {
      var mx = mts.moveOnX && direction.y != 0 || mts.moveOnZ && direction.x != 0;
      var mz = mts.moveOnZ && direction.y != 0 || mts.moveOnX && direction.x != 0;
      mts.moveOnX = mx;
      mts.moveOnZ = mz;
    }
    foreach (var runZone in piece.GetComponentsInChildren<RunZone>())
      runZone.yRot += piece.transform.localEulerAngles.y;
  }

  GameObject createPiece(Vector3? position = null, float rotation = 0)
  {
    var found = false;
    GameObject go = null;
    // Uses the world 1 connector "ps" or "sp" when a gate is due inside a pipe, so the gate comes
    // one build later. Otherwise it is picked by a 10% chance on levels 1 and 4.
    if ((createGate && pipe) || (!createGate && level % 3 == 1  && Random.value < 0.1f))
  	{ 
  		go = assets.world1Prefabs.First(o => o.name == (pipe ? "ps" : "sp"));
  	}
  	else if (createGate)
    {
      // The gate and the level's Start piece share the same position and rotation, and the Start
      // piece is returned.
      go = assets.gates;
      var gate = (GameObject)Instantiate(go, position ?? Vector3.zero, Quaternion.identity);
      gate.gameObject.SetActive(true);
      gate.transform.parent = root.transform;
      gate.transform.Rotate(Vector3.up, rotation);
      pushGoToDestroyList(gate);
      go = assets.worldPrefabs(level).First(o => o.name == "Start");
      createGate = false;
    }
    else 
    {
      // Redraws until the piece matches the pipe state, is not Start, and does not face -z. For
      // example, heading (1,0) with turn 1 sums to 2 and is rejected.
      while (!found)
      {
        go = assets.worldPrefabs(level).random().get;
        var preset = go.GetComponent<presetInfo>();
        if (preset.startsPipe && pipe || preset.startsPipe == false && !pipe)
          if (Mathf.Abs(direction.x + preset.turn) < 2 && preset.gameObject.name != "Start")
            found = true;
      }
    }
    var piece = (GameObject)Instantiate(go, position ?? Vector3.zero, Quaternion.identity);
    piece.gameObject.SetActive(true);
    piece.transform.parent = root.transform;
    piece.transform.Rotate(Vector3.up, rotation);

    pushGoToDestroyList(piece);

    var colliders = piece.GetComponentsInChildren<MeshCollider>();
    // lowY stays 10 below the lowest collider: with lowY at -10, a collider at -3 lowers it to
    // -13.
    foreach (var r in colliders)
    {
      if (r.transform.position.y < lowY + 10)
        lowY = r.transform.position.y - 10;
    }

    return piece;
  }

  void createPlatform()
  {
    // Heading (0,1) gives 0, (1,0) gives 90, (-1,0) gives -90 and (0,-1) gives 180.
    float rot = (direction.y - 1) * (direction.x != 0 ? direction.x : 1) * -90;
    var piece = createPiece(new Vector3(currentX, currentY, currentZ), rot);
    handleInsideObjects(piece);
    var preset = piece.GetComponent<presetInfo>();
    if (preset != null)
    {
      // Rotates the piece's extent into world space; with heading (1,0), x gains distance.z and z
      // loses distance.x.
      currentX += Mathf.RoundToInt(direction.y * preset.distance.x + direction.x * preset.distance.z);
      currentY += Mathf.RoundToInt(preset.distance.y);
      currentZ += Mathf.RoundToInt(direction.y * preset.distance.z - direction.x * preset.distance.x);
      if (preset.invertPipe) pipe = !pipe;
      // A negative turn sends (0,1) to (-1,0), and a positive turn sends it to (1,0).
      if (preset.turn != 0)
        direction = preset.turn < 0
          ? new Vector2(direction.y * -1, direction.x)
          : new Vector2(direction.y, direction.x * -1);
    }
  }

  void pushGoToDestroyList(GameObject go) {
    objectsToDestroy.Enqueue(go);
  }
}

/*
 * Serializable snapshot types record a player's transform, camera transform, rigidbody state and
 * movement properties so that they can be printed and restored later. Data.init reads each part
 * from an InGameHandling object, and Data.set writes the same parts back. TransformData and
 * RigidBodyData each pair a constructor that reads from a Unity object with a set method that
 * writes to one.
 */
using System;
using System.Diagnostics;
using com.beltelor.tracker.Components;
using Configuration;
using Orbot;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace com.beltelor.tracker {
  /// <summary>
  /// Serializable lets Unity store the snapshot in serialized fields, such as the one in
  /// Components.Data.
  /// </summary>
  [Serializable]
  public class Data {
    public TransformData transformData, cameraData;
    public RigidBodyData rigidBodyData;
    public Utils.MovementProps moveData;
    public Data(TransformData transformData, TransformData cameraData, RigidBodyData rigidBodyData, Utils.MovementProps moveData) {
      this.transformData = transformData;
      this.cameraData = cameraData;
      this.rigidBodyData = rigidBodyData;
      this.moveData = moveData;
    }

    /// <summary>
    /// Reads the orbot's own transform, its camera's transform, its rigidbody and its MP, in the
    /// order the constructor expects.
    /// </summary>
    public static Data init(InGameHandling orbot) {
      return new Data(
        new TransformData(orbot.transform),
        new TransformData(orbot.camera.transform),
        new RigidBodyData(orbot.rigidbody),
        orbot.MP
      );
    }

    /// <summary>
    /// The rigidbody is written after the transform. If the stored rigidbody position differs from
    /// the stored transform position, the rigidbody value is the one applied last.
    /// </summary>
    public void set(InGameHandling orbot) {
      transformData.set(orbot.transform);
      cameraData.set(orbot.camera.transform);
      rigidBodyData.set(orbot.rigidbody);
      orbot.MP = moveData;
    }

    public override string ToString() {
      return $"Transform[{transformData}] Camera[{cameraData}] RigidBody[{rigidBodyData}], MoveData[{moveData}]";
    }
  }

  [Serializable]
  public class MoveData {
    public Vector3 oldForce, oldPosition, originScale;

    public MoveData(Vector3 oldForce, Vector3 oldPosition, Vector3 originScale) {
      this.oldForce = oldForce;
      this.oldPosition = oldPosition;
      this.originScale = originScale;
    }

    public override string ToString() {
      return $"f:{oldForce} p:{oldPosition} s:{originScale}";
    }
  }

  [Serializable]
  public class RigidBodyData {
    public Vector3 position, velocity;
    public Quaternion rotation;

    public RigidBodyData(Vector3 position, Quaternion rotation, Vector3 velocity) {
      this.position = position;
      this.rotation = rotation;
      this.velocity = velocity;
    }

    /// <summary>
    /// Reads the body's current position, rotation and velocity, passed in the order the main
    /// constructor takes them.
    /// </summary>
    public RigidBodyData(Rigidbody rigidbody) : this(rigidbody.position, rigidbody.rotation, rigidbody.velocity) { }

    public override string ToString() {
      // Rotation is printed as Euler angles in degrees rather than as raw quaternion components.
      return $"p:{position} r:{rotation.eulerAngles} v:{velocity}";
    }

    /// <summary>
    /// Velocity is restored along with the pose, so the body continues with the motion it had when
    /// captured.
    /// </summary>
    public void set(Rigidbody target) {
      target.position = position;
      target.rotation = rotation;
      target.velocity = velocity;
    }
  }

  public class Tracker : MonoBehaviour {
    public KeyCode hotkey;
    public int intervalMs = 100;
    public float scale = .1f;
    public float scaleIncrement = .01f;
    public bool clearOnTeleport = true;
    public Color color;
    int _time;
    float _timeElapsed;
    Data _lastData;
    int _index;
    GameObject _runtimeTransformParent;

    void Awake() {
      throw new Exception("Tracker is broken right now! Fix it to support multiplayer!");
    }
  }

  [Serializable]
  public class TransformData {
    public Vector3 position, scale;
    public Quaternion rotation;

    public TransformData(Vector3 position, Quaternion rotation, Vector3 scale) {
      this.position = position;
      this.rotation = rotation;
      this.scale = scale;
    }

    /// <summary>
    /// Position and rotation are taken in world space but scale is taken as localScale, so the
    /// restored scale is relative to whatever parent the target has.
    /// </summary>
    public TransformData(Transform transform) : this(transform.position, transform.rotation, transform.localScale) { }

    public override string ToString() {
      return $"p:{position} r:{rotation.eulerAngles} s:{scale}";
    }

    /// <summary>
    /// Writes back the same mix of world position, world rotation and local scale that the
    /// constructor read. A capture followed by set therefore returns the transform to its captured
    /// values, as long as its parent is unchanged.
    /// </summary>
    public void set(Transform target) {
      target.position = position;
      target.rotation = rotation;
      target.localScale = scale;
    }
  }
}

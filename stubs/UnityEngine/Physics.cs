// Stand-in for Unity's engine (UnityEngine): rigidbodies and colliders as plain state; no physics engine (bodies move by their velocity, contacts come from the host).
namespace UnityEngine {
  public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

  [System.Flags]
  public enum RigidbodyConstraints {
    None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezePosition = 14,
    FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64, FreezeRotation = 112, FreezeAll = 126
  }

  public static class Physics {
    public static Vector3 gravity = new Vector3(0, -9.81f, 0);
    public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity) => false;
  }

  public class Rigidbody : Component {
    public Vector3 velocity, angularVelocity;
    public float mass = 1, drag, angularDrag = 0.05f, maxAngularVelocity = 7;
    public bool useGravity = true, isKinematic, freezeRotation, detectCollisions = true;
    public RigidbodyConstraints constraints;
    bool sleeping;

    public Vector3 position { get => transform.position; set => transform.position = value; }
    public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }
    public void MovePosition(Vector3 p) => transform.position = p;
    public void MoveRotation(Quaternion r) => transform.rotation = r;
    public void Sleep() { sleeping = true; velocity = angularVelocity = Vector3.zero; }
    public void WakeUp() { sleeping = false; }
    public bool IsSleeping() => sleeping;

    static Vector3 change(Vector3 f, ForceMode mode, float mass, float dt) =>
      mode == ForceMode.Force ? f * (dt / mass) : mode == ForceMode.Acceleration ? f * dt : mode == ForceMode.Impulse ? f / mass : f;
    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
      if (isKinematic) return;
      sleeping = false;
      velocity += change(force, mode, mass, Time.fixedDeltaTime);
    }
    public void AddForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(new Vector3(x, y, z), mode);
    public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force) {
      if (isKinematic) return;
      sleeping = false;
      angularVelocity += change(torque, mode, mass, Time.fixedDeltaTime);
    }
    public void AddExplosionForce(float force, Vector3 position, float radius, float upwardsModifier = 0, ForceMode mode = ForceMode.Force) {
      var center = position - Vector3.up * upwardsModifier;
      var d = transform.position - center;
      var dist = d.magnitude;
      if (radius > 0 && dist > radius) return;
      var scale = radius > 0 ? 1 - dist / radius : 1;
      AddForce((dist > 0 ? d / dist : Vector3.up) * (force * scale), mode);
    }

    internal void simulate(float dt) {
      if (isKinematic || sleeping) return;
      if (useGravity) velocity += Physics.gravity * dt;
      velocity *= Mathf.Clamp01(1 - drag * dt);
      angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
      if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
      var c = constraints;
      if ((c & RigidbodyConstraints.FreezePositionX) != 0) velocity.x = 0;
      if ((c & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
      if ((c & RigidbodyConstraints.FreezePositionZ) != 0) velocity.z = 0;
      if (freezeRotation || (c & RigidbodyConstraints.FreezeRotation) == RigidbodyConstraints.FreezeRotation) angularVelocity = Vector3.zero;
      transform.position += velocity * dt;
      var w = angularVelocity.magnitude;
      if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
    }
  }

  public class Collider : Component {
    public bool enabled = true, isTrigger;
    public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    protected virtual Bounds local => new Bounds(Vector3.zero, Vector3.zero);
    public Bounds bounds {
      get {
        var l = local;
        var b = new Bounds(transform.TransformPoint(l.center), Vector3.zero);
        for (var i = 0; i < 8; i++)
          b.Encapsulate(transform.TransformPoint(l.center + Vector3.Scale(l.extents, new Vector3((i & 1) * 2 - 1, (i & 2) - 1, (i & 4) / 2 - 1))));
        return b;
      }
    }
  }

  public class BoxCollider : Collider {
    public Vector3 center, size = Vector3.one;
    protected override Bounds local => new Bounds(center, size);
  }
  public class SphereCollider : Collider {
    public Vector3 center;
    public float radius = 0.5f;
    protected override Bounds local => new Bounds(center, Vector3.one * (radius * 2));
  }
  public class CapsuleCollider : Collider {
    public Vector3 center;
    public float radius = 0.5f, height = 2;
    public int direction = 1;
    protected override Bounds local {
      get {
        var s = Vector3.one * (radius * 2);
        s[direction] = Mathf.Max(height, radius * 2);
        return new Bounds(center, s);
      }
    }
  }
  public class MeshCollider : Collider {
    public Mesh sharedMesh;
    public bool convex;
    protected override Bounds local => sharedMesh != null ? sharedMesh.bounds : new Bounds();
  }
}

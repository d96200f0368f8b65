// Stand-in for Unity's engine (UnityEngine): rigidbodies and colliders as plain state; no physics engine (bodies move by their velocity, contacts come from whoever plays the engine's part: the tests, through SendMessage).
namespace UnityEngine {
  [System.Flags]
  public enum RigidbodyConstraints { FreezePositionY = 4 }

  public static class Physics {
    public static Vector3 gravity = new Vector3(0, -9.81f, 0);
  }

  public class Rigidbody : Component {
    public Vector3 velocity, angularVelocity;
    public float angularDrag = 0.05f, maxAngularVelocity = 7;
    public bool useGravity = true, isKinematic;
    public RigidbodyConstraints constraints;

    public Vector3 position { get => transform.position; set => transform.position = value; }
    public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

    // Unity's default ForceMode.Force on a body of mass 1.
    public void AddForce(Vector3 force) {
      // Velocity changes at once, while Unity gathers forces and applies them at the next physics
      // step.
      if (!isKinematic) velocity += force * Time.fixedDeltaTime;
    }
    public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
    public void AddExplosionForce(float force, Vector3 position, float radius) {
      var d = transform.position - position;
      var dist = d.magnitude;
      if (radius > 0 && dist > radius) return;
      var scale = radius > 0 ? 1 - dist / radius : 1;
      AddForce((dist > 0 ? d / dist : Vector3.up) * (force * scale));
    }

    internal void simulate(float dt) {
      if (isKinematic) return;
      if (useGravity) velocity += Physics.gravity * dt;
      angularVelocity *= Mathf.Clamp01(1 - angularDrag * dt);
      if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
      if ((constraints & RigidbodyConstraints.FreezePositionY) != 0) velocity.y = 0;
      transform.position += velocity * dt;
      var w = angularVelocity.magnitude;
      if (w > 0) transform.rotation = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, angularVelocity) * transform.rotation;
    }
  }

  public class Collider : Component {
    public bool enabled = true, isTrigger;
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
  public class MeshCollider : Collider {
    public Mesh sharedMesh;
    protected override Bounds local => sharedMesh != null ? sharedMesh.bounds : new Bounds();
  }
}

// Stand-in for Unity's engine (UnityEngine): the object model (Object, GameObject, Component, MonoBehaviour, Transform).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine {
  public class Object {
    [NonSerialized] internal bool destroyed;
    [NonSerialized] string assetName = "";

    public virtual string name { get => assetName; set => assetName = value; }
    internal virtual Object shallowCopy() => (Object)MemberwiseClone();

    static bool isNull(Object o) => o is null || o.destroyed;
    public static bool operator ==(Object a, Object b) => isNull(a) || isNull(b) ? isNull(a) && isNull(b) : ReferenceEquals(a, b);
    public static bool operator !=(Object a, Object b) => !(a == b);
    public static implicit operator bool(Object o) => !isNull(o);
    public override bool Equals(object o) => o is Object ob ? this == ob : o == null && destroyed;
    public override int GetHashCode() => base.GetHashCode();
    public override string ToString() => name + " (" + GetType().FullName + ")";

    public static Object Instantiate(Object original) => Engine.instantiate(original, null, null);
    public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) =>
      Engine.instantiate(original, position, rotation);

    public static void Destroy(Object obj) => Destroy(obj, 0);
    public static void Destroy(Object obj, float t) { if (obj) Engine.destroyQueue.Add((obj, Engine.time + t)); }
    public static void DestroyImmediate(Object obj) => Engine.destroyNow(obj);
    // Scenes are never replaced here (no LoadLevel), so every object already survives.
    public static void DontDestroyOnLoad(Object obj) { }

    public static Object[] FindObjectsOfType(Type type) {
      var found = Engine.findObjects(type).ToArray();
      var typed = (Object[])Array.CreateInstance(type, found.Length);
      Array.Copy(found, typed, found.Length);
      return typed;
    }
    public static T[] FindObjectsOfType<T>() where T : Object => Engine.findObjects(typeof(T)).Cast<T>().ToArray();
  }

  public enum Space { Self = 1 }

  public sealed class GameObject : Object {
    [NonSerialized] internal readonly List<Component> components = new List<Component>();
    [NonSerialized] internal bool inWorld;
    public string tag = "Untagged";
    public int layer;
    public bool activeSelf { get; private set; } = true;
    public Transform transform { get; private set; }

    public GameObject() : this("New Game Object") { }
    public GameObject(string name) {
      this.name = name;
      transform = new Transform();
      transform.gameObject = this;
      components.Add(transform);
      inWorld = !Engine.building;
      if (inWorld) Engine.world.Add(this);
    }
    public GameObject(string name, params Type[] types) : this(name) { foreach (var t in types) AddComponent(t); }

    public GameObject gameObject => this;
    public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
    public bool CompareTag(string t) => tag == t;

    public void SetActive(bool value) {
      if (activeSelf == value) return;
      Engine.changeActivity(this, () => activeSelf = value);
    }

    public Component AddComponent(Type type) {
      foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
        foreach (var req in new[] { r.m_Type0, r.m_Type1 })
          if (req != null && GetComponent(req) == null) AddComponent(req);
      var c = (Component)Activator.CreateInstance(type, true);
      c.gameObject = this;
      components.Add(c);
      if (inWorld && activeInHierarchy && c is MonoBehaviour mb) Engine.awake(mb);
      return c;
    }
    public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
    public Component AddComponent(string className) => AddComponent(Engine.findType(className));

    public Component GetComponent(Type type) => components.FirstOrDefault(c => type.IsInstanceOfType(c));
    public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
    public Component[] GetComponents(Type type) => components.Where(type.IsInstanceOfType).ToArray();
    public T[] GetComponents<T>() => components.OfType<T>().ToArray();

    internal IEnumerable<GameObject> subtree() {
      yield return this;
      foreach (var child in transform.children.ToArray())
        foreach (var g in child.gameObject.subtree()) yield return g;
    }
    internal IEnumerable<Component> inChildren(Type type, bool includeInactive) =>
      subtree().Where(g => includeInactive || g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType);
    public Component GetComponentInChildren(Type type) => inChildren(type, false).FirstOrDefault();
    public T GetComponentInChildren<T>() => (T)(object)GetComponentInChildren(typeof(T));
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => inChildren(typeof(T), includeInactive).Cast<T>().ToArray();

    public void SendMessage(string methodName, object value = null) {
      if (!activeInHierarchy) return;
      var received = false;
      foreach (var c in components.ToArray())
        if (c is MonoBehaviour mb && !mb.destroyed) received |= Engine.message(mb, methodName, value);
      if (!received) Debug.LogError(string.Format("SendMessage {0} has no receiver!", methodName));
    }

    public Renderer renderer => GetComponent<Renderer>();
    public Rigidbody rigidbody => GetComponent<Rigidbody>();
    public Collider collider => GetComponent<Collider>();
    public Animation animation => GetComponent<Animation>();
    public AudioSource audio => GetComponent<AudioSource>();
    public Camera camera => GetComponent<Camera>();
    public ParticleSystem particleSystem => GetComponent<ParticleSystem>();

    public static GameObject Find(string name) {
      if (name.Contains("/")) {
        var parts = name.TrimStart('/').Split(new[] { '/' }, 2);
        foreach (var root in Engine.world.Where(g => g.transform.parent == null && g.name == parts[0])) {
          var t = parts.Length > 1 ? root.transform.Find(parts[1]) : root.transform;
          if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
        }
        return null;
      }
      return Engine.world.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
    }
    /// <summary>
    /// Unlike Unity, which throws when the tag is not defined in the project, this stub has no tag
    /// list, so an undefined tag just finds nothing: null here, and an empty array from
    /// FindGameObjectsWithTag.
    /// </summary>
    public static GameObject FindGameObjectWithTag(string tag) => Engine.world.FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
    public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.world.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
  }

  public class Component : Object {
    [NonSerialized] internal GameObject go;
    public GameObject gameObject { get => go; internal set => go = value; }
    public Transform transform => go.transform;
    public override string name { get => go.name; set => go.name = value; }
    public string tag { get => go.tag; set => go.tag = value; }
    public bool CompareTag(string t) => go.tag == t;

    public T GetComponent<T>() => go.GetComponent<T>();
    public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
    public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
    public void SendMessage(string methodName, object value = null) => go.SendMessage(methodName, value);

    public Renderer renderer => go.renderer;
    public Rigidbody rigidbody => go.rigidbody;
    public Collider collider => go.collider;
    public Animation animation => go.animation;
    public AudioSource audio => go.audio;
    public Camera camera => go.camera;
    public ParticleSystem particleSystem => go.particleSystem;
  }

  public class Behaviour : Component {
    [NonSerialized] internal bool enabledSelf = true;
    public bool enabled {
      get => enabledSelf;
      set {
        if (enabledSelf == value) return;
        enabledSelf = value;
        if (this is MonoBehaviour mb && mb.awoken && go.inWorld && go.activeInHierarchy)
          Engine.call(mb, value ? "OnEnable" : "OnDisable");
      }
    }
  }

  public class MonoBehaviour : Behaviour {
    [NonSerialized] internal bool awoken, started;
    public bool useGUILayout = true;

    public Coroutine StartCoroutine(IEnumerator routine) => Engine.startCoroutine(this, routine);
  }

  public class YieldInstruction { }
  public sealed class Coroutine : YieldInstruction {
    internal MonoBehaviour owner;
    internal IEnumerator routine;
    internal object waitingFor;
    internal double resumeAt;
    internal int advancedFrame;
    internal bool done;
  }
  public sealed class WaitForSeconds : YieldInstruction {
    internal float seconds;
    public WaitForSeconds(float seconds) { this.seconds = seconds; }
  }
  public sealed class WaitForFixedUpdate : YieldInstruction { }
  public sealed class WaitForEndOfFrame : YieldInstruction { }
  public class AsyncOperation : YieldInstruction {
    public bool isDone { get; internal set; }
  }

  public class Transform : Component, IEnumerable {
    [NonSerialized] internal Transform parentT;
    [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
    public Vector3 localPosition = Vector3.zero;
    // Like Unity, a rotation set is normalized, and an all-zero one becomes identity.
    Quaternion localRot = Quaternion.identity;
    public Quaternion localRotation { get => localRot; set => localRot = value.normalizedQ(); }
    public Vector3 localScale = Vector3.one;

    public Transform parent { get => parentT; set => SetParent(value, true); }
    public void SetParent(Transform p, bool worldPositionStays) {
      Vector3 pos = position, scale = lossyScale; Quaternion rot = rotation;
      Engine.changeActivity(go, () => {
        parentT?.children.Remove(this);
        parentT = p;
        p?.children.Add(this);
      });
      if (!worldPositionStays) return;
      position = pos; rotation = rot;
      var ps = p == null ? Vector3.one : p.lossyScale;
      localScale = new Vector3(div(scale.x, ps.x), div(scale.y, ps.y), div(scale.z, ps.z));
    }
    static float div(float a, float b) => b == 0 ? 0 : a / b;

    public Vector3 position {
      get => parentT == null ? localPosition : parentT.TransformPoint(localPosition);
      set => localPosition = parentT == null ? value : parentT.InverseTransformPoint(value);
    }
    public Quaternion rotation {
      get => parentT == null ? localRotation : parentT.rotation * localRotation;
      set => localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value.normalizedQ();
    }
    public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
    public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
    public Vector3 lossyScale => parentT == null ? localScale : Vector3.Scale(parentT.lossyScale, localScale);
    public Vector3 forward => rotation * Vector3.forward;

    public Vector3 TransformPoint(Vector3 p) {
      var v = localPosition + localRotation * Vector3.Scale(localScale, p);
      return parentT == null ? v : parentT.TransformPoint(v);
    }
    public Vector3 InverseTransformPoint(Vector3 p) {
      var q = parentT == null ? p : parentT.InverseTransformPoint(p);
      var v = Quaternion.Inverse(localRotation) * (q - localPosition);
      return new Vector3(div(v.x, localScale.x), div(v.y, localScale.y), div(v.z, localScale.z));
    }

    /// <summary>
    /// The relativeTo argument is ignored, and the turn is always applied in local axes, as Unity
    /// does for Space.Self; Unity turns about world axes for Space.World, which this enum does not
    /// define.
    /// </summary>
    public void Rotate(Vector3 euler, Space relativeTo = Space.Self) => localRotation = localRotation * Quaternion.Euler(euler);
    public void Rotate(Vector3 axis, float angle) => localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
    public void LookAt(Vector3 worldPosition) {
      var d = worldPosition - position;
      if (d.sqrMagnitude > 1e-12f) rotation = Quaternion.LookRotation(d, Vector3.up);
    }

    public int childCount => children.Count;
    /// <summary>
    /// An index out of range throws the list's ArgumentOutOfRangeException here, whereas Unity
    /// throws a UnityException for a missing child.
    /// </summary>
    public Transform GetChild(int index) => children[index];
    public Transform Find(string path) {
      var t = this;
      foreach (var part in path.Split('/')) {
        t = t.children.FirstOrDefault(c => c.name == part);
        if (t == null) return null;
      }
      return t;
    }
    public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
  }

  [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
  public sealed class RequireComponent : Attribute {
    public Type m_Type0, m_Type1;
    public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    public RequireComponent(Type a, Type b) { m_Type0 = a; m_Type1 = b; }
  }
  [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
  [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}

// Stand-in for Unity's engine (UnityEngine): cameras (real projection math), renderers, materials, textures, meshes, animation and audio as plain state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine {
  public class Camera : Behaviour {
    public float fieldOfView = 60, farClipPlane = 1000, depth;
    public int cullingMask = -1;
    public Rect rect = new Rect(0, 0, 1, 1);

    public static Camera main => Engine.findObjects(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

    float aspect {
      get {
        float w = Screen.width, h = Screen.height;
        var pw = Mathf.Clamp01(rect.xMax) * w - Mathf.Clamp01(rect.xMin) * w;
        var ph = Mathf.Clamp01(rect.yMax) * h - Mathf.Clamp01(rect.yMin) * h;
        return ph == 0 ? 1 : pw / ph;
      }
    }

    float halfHeightAt(float z) => z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

    public Vector3 ViewportToWorldPoint(Vector3 v) {
      var h = halfHeightAt(v.z);
      var local = new Vector3((v.x * 2 - 1) * h * aspect, (v.y * 2 - 1) * h, v.z);
      return transform.position + transform.rotation * local;
    }
  }

  public class Renderer : Component {
    public bool enabled = true;
    // Nothing is drawn here, so no camera sees a renderer; whoever plays the renderer sets this.
    public bool isVisible;
    public Material[] sharedMaterials = new Material[0];
    [NonSerialized] bool instanced;
    public Material sharedMaterial {
      get => sharedMaterials.Length > 0 ? sharedMaterials[0] : null;
      set { if (sharedMaterials.Length == 0) sharedMaterials = new Material[1]; sharedMaterials[0] = value; instanced = false; }
    }
    public Material material {
      get {
        if (!instanced && sharedMaterial != null) { sharedMaterial = new Material(sharedMaterial) { name = sharedMaterial.name + " (Instance)" }; }
        instanced = true;
        return sharedMaterial;
      }
      set { sharedMaterial = value; instanced = true; }
    }
    /// <summary>
    /// This hands back the shared array itself, with no copies made, whereas Unity's materials
    /// getter returns instanced copies, as the material getter above does for one.
    /// </summary>
    public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
  }
  public class MeshRenderer : Renderer { }

  public class Shader : Object {
    /// <summary>
    /// Unity returns null for a shader it cannot find, but this stub returns a new Shader with the
    /// given name for any name.
    /// </summary>
    public static Shader Find(string name) => new Shader { name = name };
  }

  public class Material : Object {
    public Texture mainTexture;
    public Material(Shader shader) { }
    internal override Object shallowCopy() => new Material(this);
    public Material(Material source) { name = source.name; mainTexture = source.mainTexture; }
  }

  public enum TextureFormat { RGB24 = 3 }

  public class Texture : Object {
    public virtual int width { get; set; } = 64;
    public virtual int height { get; set; } = 64;
  }

  public class Texture2D : Texture {
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
    public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }
    public void SetPixels(Color[] colors) { }
    public void Apply() { }
    public void ReadPixels(Rect source, int destX, int destY) { }
  }

  public class Mesh : Object {
    // Like Unity, the arrays are copied in and out, so changing a returned array changes nothing.
    Vector3[] verts = new Vector3[0], norms = new Vector3[0];
    Vector2[] uvs = new Vector2[0];
    int[] tris = new int[0];
    public Vector3[] vertices { get => (Vector3[])verts.Clone(); set => verts = (Vector3[])value.Clone(); }
    public Vector3[] normals { get => (Vector3[])norms.Clone(); set => norms = (Vector3[])value.Clone(); }
    public Vector2[] uv { get => (Vector2[])uvs.Clone(); set => uvs = (Vector2[])value.Clone(); }
    public int[] triangles { get => (int[])tris.Clone(); set => tris = (int[])value.Clone(); }
    public int subMeshCount => 1;
    /// <summary>
    /// The submesh index is ignored, and every triangle is returned.
    /// </summary>
    public int[] GetTriangles(int submesh) => triangles;
    public Bounds bounds {
      get {
        if (verts.Length == 0) return new Bounds();
        var b = new Bounds(verts[0], Vector3.zero);
        foreach (var v in verts) b.Encapsulate(v);
        return b;
      }
    }
  }

  public class MeshFilter : Component {
    public Mesh sharedMesh;
    [NonSerialized] bool instanced;
    public Mesh mesh {
      get {
        if (!instanced && sharedMesh != null) sharedMesh = (Mesh)Object.Instantiate(sharedMesh);
        instanced = true;
        return sharedMesh ??= new Mesh();
      }
      set { sharedMesh = value; instanced = true; }
    }
  }

  public class TextMesh : Component {
    public string text = "";
  }

  public class Skybox : Behaviour { public Material material; }

  public class ParticleSystem : Component {
    public Color startColor = Color.white;
    [NonSerialized] bool playing;
    public bool isPlaying => playing;
    public bool isStopped => !playing;
    public void Play() { playing = true; }
    public void Stop() { playing = false; }
  }

  public class TrackedReference {
    public static implicit operator bool(TrackedReference r) => r != null;
  }

  public class AnimationState : TrackedReference {
    public string name;
    public bool enabled;
    float baseTime, rate = 1;
    double baseAt;
    public float speed { get => rate; set { time = time; rate = value; } }
    public float time {
      get => baseTime + (float)(Engine.time - baseAt) * rate;
      set { baseTime = value; baseAt = Engine.time; }
    }
    // A clip plays for one second.
    internal bool playing => enabled && time < 1;
  }

  public class Animation : Behaviour, IEnumerable {
    [NonSerialized] Dictionary<string, AnimationState> statesByName;
    Dictionary<string, AnimationState> states => statesByName ??= new Dictionary<string, AnimationState>();
    AnimationState state(string name) {
      if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name };
      return s;
    }
    public AnimationState this[string name] => state(name);
    public bool isPlaying => states.Values.Any(s => s.playing);
    public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && s.playing;
    public bool Play(string animation) {
      foreach (var s in states.Values) if (s.name != animation) s.enabled = false;
      var st = state(animation);
      if (!st.playing) st.time = 0;
      st.enabled = true;
      return true;
    }
    public void CrossFade(string animation) => Play(animation);
    public IEnumerator GetEnumerator() => states.Values.ToList().GetEnumerator();
  }

  public class Animator : Behaviour { }

  public class AudioClip : Object {
    public float length = 1;
  }

  public class AudioSource : Behaviour {
    public AudioClip clip;
    public float time;
    public bool mute;
    [NonSerialized] bool playing;
    public bool isPlaying => playing;
    /// <summary>
    /// Once set, playing stays true, because nothing here stops playback or advances time; in Unity
    /// isPlaying turns false when a clip that does not loop ends.
    /// </summary>
    public void Play() { playing = true; time = 0; }
  }

  public class AudioListener : Behaviour { }
}

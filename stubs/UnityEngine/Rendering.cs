// Stand-in for Unity's engine (UnityEngine): cameras (real projection math), renderers, materials, textures, meshes, animation and audio as plain state.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine {
  public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

  public class Camera : Behaviour {
    public float fieldOfView = 60, nearClipPlane = 0.3f, farClipPlane = 1000, orthographicSize = 5, depth;
    public bool orthographic;
    public int cullingMask = -1;
    public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
    public Color backgroundColor = new Color(0.19f, 0.3f, 0.47f, 0);
    public Rect rect = new Rect(0, 0, 1, 1);

    public static Camera main => Engine.findObjects(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

    public Rect pixelRect {
      get {
        float w = Screen.width, h = Screen.height;
        var x0 = Mathf.Clamp01(rect.xMin) * w; var y0 = Mathf.Clamp01(rect.yMin) * h;
        return Rect.MinMaxRect(x0, y0, Mathf.Clamp01(rect.xMax) * w, Mathf.Clamp01(rect.yMax) * h);
      }
      set => rect = new Rect(value.x / Screen.width, value.y / Screen.height, value.width / Screen.width, value.height / Screen.height);
    }
    public float pixelWidth => pixelRect.width;
    public float pixelHeight => pixelRect.height;
    public float aspect => pixelHeight == 0 ? 1 : pixelWidth / pixelHeight;

    float halfHeightAt(float z) => orthographic ? orthographicSize : z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

    public Vector3 ViewportToWorldPoint(Vector3 v) {
      var h = halfHeightAt(v.z);
      var local = new Vector3((v.x * 2 - 1) * h * aspect, (v.y * 2 - 1) * h, v.z);
      return transform.position + transform.rotation * local;
    }
    public Vector3 WorldToViewportPoint(Vector3 p) {
      var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
      var h = halfHeightAt(local.z);
      if (h == 0) return new Vector3(0.5f, 0.5f, local.z);
      return new Vector3(local.x / (h * aspect) * 0.5f + 0.5f, local.y / h * 0.5f + 0.5f, local.z);
    }
    public Vector3 ViewportToScreenPoint(Vector3 v) { var r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
    public Vector3 ScreenToViewportPoint(Vector3 s) {
      var r = pixelRect;
      return new Vector3(r.width == 0 ? 0 : (s.x - r.x) / r.width, r.height == 0 ? 0 : (s.y - r.y) / r.height, s.z);
    }
    public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
    public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
  }

  public class Renderer : Component {
    public bool enabled = true, castShadows = true, receiveShadows = true;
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
    public Material[] materials { get => sharedMaterials; set => sharedMaterials = value; }
    public Bounds bounds {
      get {
        var mf = GetComponent<MeshFilter>();
        var mesh = mf != null ? mf.sharedMesh : (this as SkinnedMeshRenderer)?.sharedMesh;
        if (mesh == null || mesh.vertices.Length == 0) return new Bounds(transform.position, Vector3.zero);
        var b = new Bounds(transform.TransformPoint(mesh.vertices[0]), Vector3.zero);
        foreach (var v in mesh.vertices) b.Encapsulate(transform.TransformPoint(v));
        return b;
      }
    }
  }
  public class MeshRenderer : Renderer { }
  public class SkinnedMeshRenderer : Renderer { public Mesh sharedMesh; }

  public class Shader : Object {
    public static Shader Find(string name) => new Shader { name = name };
  }

  public class Material : Object {
    public Shader shader;
    readonly Dictionary<string, object> props = new Dictionary<string, object>();
    public Material(Shader shader) { this.shader = shader; }
    internal override Object shallowCopy() => new Material(this);
    public Material(Material source) {
      shader = source.shader; name = source.name;
      props = new Dictionary<string, object>(source.props);
    }
    internal Material() { }
    public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
    public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }
    public Vector2 mainTextureOffset { get => GetTextureOffset("_MainTex"); set => SetTextureOffset("_MainTex", value); }
    public Vector2 mainTextureScale { get => GetTextureScale("_MainTex"); set => SetTextureScale("_MainTex", value); }
    T get<T>(string key, T fallback) => props.TryGetValue(key, out var v) ? (T)v : fallback;
    public Color GetColor(string name) => get(name, Color.white);
    public void SetColor(string name, Color value) => props[name] = value;
    public Texture GetTexture(string name) => get<Texture>(name, null);
    public void SetTexture(string name, Texture value) => props[name] = value;
    public Vector2 GetTextureOffset(string name) => get(name + "_ST.offset", Vector2.zero);
    public void SetTextureOffset(string name, Vector2 value) => props[name + "_ST.offset"] = value;
    public Vector2 GetTextureScale(string name) => get(name + "_ST.scale", Vector2.one);
    public void SetTextureScale(string name, Vector2 value) => props[name + "_ST.scale"] = value;
  }

  public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

  public class Texture : Object {
    public virtual int width { get; set; } = 64;
    public virtual int height { get; set; } = 64;
  }

  public class Texture2D : Texture {
    Color[] pixels;
    public TextureFormat format = TextureFormat.RGBA32;
    public Texture2D(int width, int height) { this.width = width; this.height = height; }
    public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { this.format = format; }
    Color[] px => pixels ??= new Color[width * height];
    public void SetPixels(Color[] colors) => Array.Copy(colors, px, Math.Min(colors.Length, px.Length));
    public void Apply() { }
    public void Apply(bool updateMipmaps) { }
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
    public Color color = Color.white;
    public int fontSize;
    public float characterSize = 1;
    public Font font;
    public TextAnchor anchor;
  }

  public class Light : Behaviour {
    public Color color = Color.white;
    public float intensity = 1, range = 10;
  }

  public class Skybox : Behaviour { public Material material; }

  public class ParticleSystem : Component {
    public Color startColor = Color.white;
    public float startSize = 1, startSpeed = 5, startLifetime = 5, emissionRate = 10, duration = 5, playbackSpeed = 1;
    public bool loop = true, playOnAwake = true, enableEmission = true;
    [NonSerialized] bool playing;
    public bool isPlaying => playing;
    public bool isStopped => !playing;
    public void Play() { playing = true; }
    public void Stop() { playing = false; }
    public void Clear() { }
  }

  public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

  public class AnimationClip : Object {
    public float length = 1;
    public WrapMode wrapMode;
  }

  public class TrackedReference {
    public static implicit operator bool(TrackedReference r) => r != null;
  }

  public class AnimationState : TrackedReference {
    public string name;
    public float weight, length = 1;
    public WrapMode wrapMode;
    public bool enabled;
    public AnimationClip clip;
    float baseTime, rate = 1;
    double baseAt;
    public float speed { get => rate; set { time = time; rate = value; } }
    public float time {
      get => baseTime + (float)(Engine.time - baseAt) * rate;
      set { baseTime = value; baseAt = Engine.time; }
    }
    public float normalizedTime { get => time / length; set => time = value * length; }
    internal bool playing => enabled && (wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong || wrapMode == WrapMode.ClampForever || time < length);
  }

  public class Animation : Behaviour, IEnumerable {
    public AnimationClip clip;
    public bool playAutomatically = true;
    public WrapMode wrapMode;
    public string[] clipNames = new string[0];
    [NonSerialized] Dictionary<string, AnimationState> statesByName;
    Dictionary<string, AnimationState> states {
      get {
        if (statesByName == null) {
          statesByName = new Dictionary<string, AnimationState>();
          foreach (var n in clipNames) state(n);
        }
        return statesByName;
      }
    }
    AnimationState state(string name) {
      if (!states.TryGetValue(name, out var s)) states[name] = s = new AnimationState { name = name, wrapMode = wrapMode };
      return s;
    }
    public AnimationState this[string name] => state(name);
    public bool isPlaying => states.Values.Any(s => s.playing);
    public bool IsPlaying(string name) => states.TryGetValue(name, out var s) && s.playing;
    string defaultName => clip != null ? clip.name : clipNames.FirstOrDefault() ?? "default";
    public bool Play() => Play(defaultName);
    public bool Play(string animation) {
      foreach (var s in states.Values) if (s.name != animation) s.enabled = false;
      var st = state(animation);
      if (!st.playing) st.time = 0;
      st.enabled = true;
      return true;
    }
    public void CrossFade(string animation) => Play(animation);
    public void CrossFade(string animation, float fadeLength) => Play(animation);
    public void Stop() { foreach (var s in states.Values) s.enabled = false; }
    public void Stop(string name) { if (states.TryGetValue(name, out var s)) s.enabled = false; }
    public IEnumerator GetEnumerator() => states.Values.ToList().GetEnumerator();
  }

  public class Animator : Behaviour { }

  public class AudioClip : Object {
    public float length = 1;
  }

  public class AudioSource : Behaviour {
    public AudioClip clip;
    public float volume = 1, pitch = 1, time;
    public bool mute, loop, playOnAwake = true;
    [NonSerialized] bool playing;
    public bool isPlaying => playing;
    public void Play() { playing = true; time = 0; }
    public void Play(ulong delay) => Play();
    public void Stop() { playing = false; }
    public void PlayOneShot(AudioClip clip) { }
    public void PlayOneShot(AudioClip clip, float volumeScale) { }
  }

  public class AudioListener : Behaviour { }

  public class TextAsset : Object {
    public string text = "";
    public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);
  }
}

// Stand-in for Unity's engine (UnityEngine): the frame loop and the control surface the host and tests use to play the engine's part.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine.StandIn {
  public class Drawn {
    public string kind, text, texture;
    public Rect rect;
  }

  public static class Engine {
    // ---- control surface ----
    public static List<Drawn> drawn = new List<Drawn>();
    public static bool quitRequested;
    public static List<string> openedUrls = new List<string>();
    public static Dictionary<string, Action> sceneBuilders = new Dictionary<string, Action>();
    public static List<string> log = new List<string>();
    public static List<Touch> touches = new List<Touch>();
    public static Vector3 acceleration;
    internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
    internal static Vector3 mousePosition;
    internal static int screenWidth = 1280, screenHeight = 720;
    public static float dpi = 96;
    public static DeviceType deviceType = DeviceType.Desktop;
    public static string deviceModel = "PC";
    public static string loadedLevelName = "Main";
    public static bool debugBuild;

    public static void setScreen(int width, int height) { screenWidth = width; screenHeight = height; }
    public static void setAxis(string name, float value) { axes[name] = value; }
    public static void pressKey(KeyCode key) { keysDown.Add(key); }
    public static void holdKey(KeyCode key, bool held) {
      if (held && keysHeld.Add(key)) keysDown.Add(key);
      if (!held) keysHeld.Remove(key);
    }
    public static void click(float x, float y) {
      mousePosition = new Vector3(x, screenHeight - y, 0);
      mouseDown[0] = true;
      clickPoint = new Vector2(x, y);
    }

    public static void reset() {
      foreach (var go in world.Where(g => g.transform.parent == null).ToArray()) destroyNow(go);
      world.Clear(); destroyQueue.Clear(); coroutines.Clear(); pendingScenes.Clear();
      frame = 0; time = realtime = fixedTime = 0; timeScale = 1; deltaTime = 0; fixedDeltaTime = 0.02f;
      keysHeld.Clear(); keysDown.Clear(); touches.Clear(); axes.Clear();
      Array.Clear(mouseDown);
      clickPoint = null; acceleration = Vector3.zero; mousePosition = Vector3.zero;
      drawn.Clear(); log.Clear(); openedUrls.Clear(); sceneBuilders.Clear(); quitRequested = false;
      setScreen(1280, 720); deviceType = DeviceType.Desktop; loadedLevelName = "Main"; debugBuild = false;
      PlayerPrefs.drop();
      Resources.cache.Clear();
      GUI.reset();
    }

    public static void step(float dt = 0.02f) {
      frame++;
      realtime += dt;
      var frameDelta = dt * timeScale;
      deltaTime = frameDelta; time += frameDelta;
      runStarts();
      // Unlike Unity, which limits how much fixed time one frame may catch up on through
      // Time.maximumDeltaTime, this loop has no cap: step(1) with fixedDeltaTime 0.02 runs
      // FixedUpdate and the Rigidbody pass 50 times before Update.
      while (timeScale > 0 && fixedTime + fixedDeltaTime <= time + 1e-6) {
        fixedTime += fixedDeltaTime;
        deltaTime = fixedDeltaTime;
        callAll("FixedUpdate");
        foreach (var rb in findObjects(typeof(Rigidbody)).Cast<Rigidbody>().ToArray()) rb.simulate(fixedDeltaTime);
        resume(2);
        runStarts();
      }
      deltaTime = frameDelta;
      callAll("Update");
      resume(1);
      runStarts();
      callAll("LateUpdate");
      drawn = new List<Drawn>();
      GUI.beginFrame();
      callAll("OnGUI");
      resume(3);
      foreach (var d in destroyQueue.Where(d => d.at <= time + 1e-6).ToArray()) {
        destroyQueue.Remove(d);
        destroyNow(d.obj);
      }
      foreach (var scene in pendingScenes.ToArray()) {
        pendingScenes.Remove(scene);
        // Where Unity loads the named scene's objects, this stub only runs the Action registered
        // under that name in sceneBuilders, at the end of the step, and logs an exception from it
        // rather than failing the load.
        if (sceneBuilders.TryGetValue(scene, out var build)) {
          try { build(); } catch (Exception e) { Debug.LogException(e); }
        } else {
          Debug.LogError(string.Format("Level '{0}' (-1) couldn't be loaded because it has not been added to the build settings.\n" +
            "To add a level to the build settings use the menu File->Build Settings...", scene));
        }
      }
      keysDown.Clear();
      Array.Clear(mouseDown);
      clickPoint = null;
    }

    public static void run(float seconds, float dt = 0.02f) {
      var end = realtime + seconds;
      while (realtime < end - 1e-6) step(dt);
    }

    // The application ends: OnApplicationQuit, then PlayerPrefs written to disk, as Unity does on exit.
    public static void quit() {
      callAll("OnApplicationQuit");
      PlayerPrefs.Save();
    }

    // ---- engine state read by Time, Input, GUI ----
    internal static int frame;
    internal static double time, realtime, fixedTime;
    internal static float deltaTime, fixedDeltaTime = 0.02f, timeScale = 1;
    internal static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();
    internal static readonly bool[] mouseDown = new bool[3];
    internal static Vector2? clickPoint;
    internal static readonly List<string> pendingScenes = new List<string>();

    // ---- objects ----
    internal static readonly List<GameObject> world = new List<GameObject>();
    internal static bool building;
    internal static readonly List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();

    internal static IEnumerable<Object> findObjects(Type type) {
      if (type == typeof(GameObject)) return world.Where(g => g.activeInHierarchy).ToArray();
      return world.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(type.IsInstanceOfType).ToArray();
    }

    static IEnumerable<MonoBehaviour> live() =>
      world.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>().ToArray())
        .Where(mb => !mb.destroyed && mb.enabledSelf && mb.awoken);

    static void runStarts() {
      foreach (var mb in live().Where(mb => !mb.started).ToArray()) {
        if (mb.destroyed || !mb.go.activeInHierarchy || !mb.enabledSelf || mb.started) continue;
        mb.started = true;
        call(mb, "Start");
      }
    }

    static void callAll(string name) {
      foreach (var mb in live().Where(mb => mb.started && method(mb.GetType(), name, 0) != null).ToArray())
        if (!mb.destroyed && mb.enabledSelf && mb.go.activeInHierarchy) call(mb, name);
    }

    static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
    internal static MethodInfo method(Type type, string name, int args) {
      if (methods.TryGetValue((type, name, args), out var m)) return m;
      for (var t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
        m = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
          .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args);
      return methods[(type, name, args)] = m;
    }

    static object invoke(MonoBehaviour mb, MethodInfo m, object[] args) {
      try {
        var r = m.Invoke(mb, args);
        if (r is IEnumerator e) return startCoroutine(mb, e);
        return r;
      } catch (TargetInvocationException e) {
        Debug.LogException(e.InnerException);
        return null;
      }
    }

    internal static void call(MonoBehaviour mb, string name) {
      var m = method(mb.GetType(), name, 0);
      if (m != null) invoke(mb, m, null);
    }

    internal static bool message(MonoBehaviour mb, string name, object value) {
      var type = mb.GetType();
      var m1 = method(type, name, 1);
      var m0 = method(type, name, 0);
      if (m1 != null && (value != null || m0 == null)) invoke(mb, m1, new[] { value });
      else if (m0 != null) invoke(mb, m0, null);
      else return false;
      return true;
    }

    internal static void awake(MonoBehaviour mb) {
      if (!mb.awoken) { mb.awoken = true; call(mb, "Awake"); }
      if (mb.enabledSelf && !mb.destroyed && mb.go.activeInHierarchy) call(mb, "OnEnable");
    }

    internal static void changeActivity(GameObject go, Action change) {
      if (!go.inWorld) { change(); return; }
      var before = new HashSet<GameObject>(go.subtree().Where(g => g.activeInHierarchy));
      change();
      foreach (var g in go.subtree().ToArray()) {
        var now = g.activeInHierarchy;
        if (now == before.Contains(g)) continue;
        foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray()) {
          if (now) awake(mb);
          else if (mb.awoken && mb.enabledSelf) call(mb, "OnDisable");
        }
      }
    }

    internal static Coroutine startCoroutine(MonoBehaviour mb, IEnumerator routine) {
      if (!mb.go.inWorld || !mb.go.activeInHierarchy) {
        Debug.LogError(string.Format("Coroutine couldn't be started because the the game object '{0}' is inactive!", mb.name));
        return null;
      }
      var c = new Coroutine { owner = mb, routine = routine };
      coroutines.Add(c);
      advance(c);
      return c;
    }

    static void advance(Coroutine c) {
      c.advancedFrame = frame;
      bool more;
      try { more = c.routine.MoveNext(); } catch (Exception e) { Debug.LogException(e); more = false; }
      if (!more) {
        c.done = true;
        foreach (var parent in coroutines.Where(x => x.waitingFor == c && !x.done && x.owner).ToArray()) advance(parent);
        return;
      }
      var cur = c.routine.Current;
      c.waitingFor = cur;
      if (cur is WaitForSeconds w) c.resumeAt = time + w.seconds;
      else if (cur is IEnumerator e) c.waitingFor = startCoroutine(c.owner, e);
    }

    // phase 1: after Update, 2: after FixedUpdate, 3: end of frame
    static void resume(int phase) {
      foreach (var c in coroutines.ToArray()) {
        if (c.done) continue;
        if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
        var w = c.waitingFor;
        bool ready;
        if (w is WaitForFixedUpdate) ready = phase == 2;
        else if (w is WaitForEndOfFrame) ready = phase == 3;
        else if (phase != 1) ready = false;
        else if (w is WaitForSeconds) ready = time >= c.resumeAt - 1e-6;
        else if (w is Coroutine child) ready = child.done;
        else if (w is AsyncOperation op) ready = op.isDone;
        else ready = c.advancedFrame < frame;
        if (ready) advance(c);
      }
      coroutines.RemoveAll(c => c.done);
    }

    internal static void destroyNow(Object obj) {
      if (!obj) return;
      if (obj is GameObject go) {
        foreach (var child in go.transform.children.ToArray()) destroyNow(child.gameObject);
        var active = go.inWorld && go.activeInHierarchy;
        foreach (var c in go.components.ToArray()) {
          if (c is MonoBehaviour mb && mb.awoken) {
            if (active && mb.enabledSelf) call(mb, "OnDisable");
            call(mb, "OnDestroy");
          }
          c.destroyed = true;
        }
        go.transform.parentT?.children.Remove(go.transform);
        go.destroyed = true;
        world.Remove(go);
      } else if (obj is Component comp) {
        if (comp is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
        if (comp is MonoBehaviour mb && mb.awoken) {
          if (mb.go.inWorld && mb.go.activeInHierarchy && mb.enabledSelf) call(mb, "OnDisable");
          call(mb, "OnDestroy");
        }
        comp.gameObject.components.Remove(comp);
        comp.destroyed = true;
      } else obj.destroyed = true;
    }

    // ---- Instantiate ----
    internal static Object instantiate(Object original, Vector3? position, Quaternion? rotation) {
      if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
      var srcGo = original as GameObject ?? (original as Component)?.gameObject;
      if (srcGo == null) {
        var copy = original.shallowCopy();
        copy.name = original.name + "(Clone)";
        return copy;
      }
      var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
      var pairs = new List<(Component, Component)>();
      var wasBuilding = building;
      building = false;
      GameObject root;
      try {
        root = copyTree(srcGo, null, map, pairs);
      } finally { building = wasBuilding; }
      root.name = srcGo.name + "(Clone)";
      root.transform.localPosition = position ?? srcGo.transform.position;
      root.transform.localRotation = rotation ?? srcGo.transform.rotation;
      foreach (var (s, d) in pairs) copyFields(s, d, map, 0);
      foreach (var g in root.subtree().ToArray())
        if (g.activeInHierarchy)
          foreach (var mb in g.components.OfType<MonoBehaviour>().ToArray()) awake(mb);
      return original is GameObject ? root : map[original];
    }

    static GameObject copyTree(GameObject s, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs) {
      var d = new GameObject(s.name) { tag = s.tag, layer = s.layer };
      if (!s.activeSelf) d.SetActive(false);
      map[s] = d; map[s.transform] = d.transform;
      var t = d.transform;
      t.localPosition = s.transform.localPosition; t.localRotation = s.transform.localRotation; t.localScale = s.transform.localScale;
      if (parent != null) { t.parentT = parent; parent.children.Add(t); }
      foreach (var c in s.components) {
        if (c is Transform) continue;
        var dc = (Component)Activator.CreateInstance(c.GetType(), true);
        dc.go = d;
        d.components.Add(dc);
        map[c] = dc;
        pairs.Add((c, dc));
      }
      foreach (var child in s.transform.children) copyTree(child.gameObject, t, map, pairs);
      return d;
    }

    static bool engineType(Type t) => t.Assembly == typeof(Object).Assembly && t.Namespace != null && t.Namespace.StartsWith("UnityEngine");

    static bool serializable(Type t) {
      if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
      // Nested containers pass here, so an int[][] or List<List<int>> field is copied on
      // Instantiate, whereas Unity does not serialize jagged arrays or nested container types and
      // leaves such a field out.
      if (t.IsArray) return t.GetArrayRank() == 1 && serializable(t.GetElementType());
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return serializable(t.GetGenericArguments()[0]);
      if (t.IsValueType) return engineType(t) || t.IsDefined(typeof(SerializableAttribute), false);
      return t.IsClass && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract;
    }

    static void copyFields(object s, object d, Dictionary<Object, Object> map, int depth) {
      for (var t = d.GetType(); t != null && t != typeof(Object); t = t.BaseType)
        foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
          if (f.IsDefined(typeof(NonSerializedAttribute), false) || f.IsInitOnly && !engineType(t)) continue;
          if (!engineType(t) && !((f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && serializable(f.FieldType))) continue;
          f.SetValue(d, copyValue(f.GetValue(s), map, depth));
        }
    }

    static object copyValue(object v, Dictionary<Object, Object> map, int depth) {
      if (v == null) return null;
      if (v is Object o) return map.TryGetValue(o, out var copy) ? copy : o;
      var t = v.GetType();
      if (t.IsValueType || v is string) return v;
      if (v is Array a) {
        var na = Array.CreateInstance(t.GetElementType(), a.Length);
        for (var i = 0; i < a.Length; i++) na.SetValue(copyValue(a.GetValue(i), map, depth), i);
        return na;
      }
      if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
        var nl = (IList)Activator.CreateInstance(t);
        foreach (var x in (IList)v) nl.Add(copyValue(x, map, depth));
        return nl;
      }
      if (depth < 7 && t.IsDefined(typeof(SerializableAttribute), false) && !engineType(t) && !typeof(Delegate).IsAssignableFrom(t)) {
        var n = newInstance(t);
        copyFields(v, n, map, depth + 1);
        return n;
      }
      return v;
    }

    internal static object newInstance(Type t) => t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
      ? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);

    // ---- type lookup (game assemblies first) ----
    static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
    internal static Type findType(string name) {
      if (types.TryGetValue(name, out var found)) return found;
      var mine = typeof(Object).Assembly;
      foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().OrderBy(a => a == mine ? 1 : 0)) {
        if (asm.IsDynamic || asm.FullName.StartsWith("System") || asm.FullName.StartsWith("Microsoft")) continue;
        Type[] all;
        try { all = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { all = e.Types.Where(x => x != null).ToArray(); }
        found = all.FirstOrDefault(x => typeof(Component).IsAssignableFrom(x) && (x.FullName == name || x.Name == name));
        if (found != null) break;
      }
      if (found == null) throw new ArgumentException("No component type named " + name);
      return types[name] = found;
    }
  }
}

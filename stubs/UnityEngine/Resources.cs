// Stand-in for Unity's engine (UnityEngine): Resources.Load builds prefabs from JSON descriptions; other assets are blank placeholders named after their path.
//
// A prefab description is a manifest resource named "<path>.json" (e.g. "parts/Part1.json") in any loaded assembly:
//   { "name": "PlayerBall", "tag": "veik", "layer": 8, "active": true,
//     "position": [0,0,0], "rotation": [0,0,0] (euler degrees), "scale": [1,1,1],   (all local; every key optional)
//     "components": [ { "type": "Rigidbody" },
//                     { "type": "ballMeta", "fields": { "actualBall": "@Ball", "speed": 3.5, "names": ["a","b"] } } ],
//     "children": [ { "name": "Ball", ... same shape ... } ] }
// "type": a component class by simple or full name (game assemblies searched first); "Transform" names the object's own
// transform; a type listed again gets a further component, except that one already added by a RequireComponent is
// reused. "fields": fields (public or private, declared on the type or its bases) or settable properties.
// Values: numbers, strings, bools, enums (name or number), arrays/lists, [x,y] Vector2, [x,y,z] Vector3,
// [x,y,z] (euler) Quaternion, [r,g,b] or [r,g,b,a] Color, [x,y,w,h] Rect, objects for [Serializable] classes.
// "@Name" refers to the object of that name inside the same prefab: a GameObject field gets the object, a Transform
// field its transform, another Component-typed field that object's component of the field's type; arrays of
// references too. Any other string for an asset-typed field (Texture, Material, AudioClip...) is Resources.Load(string, fieldType).
// The prefab is kept out of the world (no updates, not found by Find/FindObjectsOfType); the game Instantiates it.
// An untyped Load gives the kind of asset that lives at the path: a blank placeholder file "<path>.mat" (a Material) or
// "<path>.ttf" (a Font) among the same resources says which; with none, the asset is a texture.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine {
  public static class Resources {
    internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
    static readonly Dictionary<string, Type> kinds = new Dictionary<string, Type> { [".mat"] = typeof(Material), [".ttf"] = typeof(Font) };

    public static Object Load(string path) => Load(path, null);
    public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
    public static Object Load(string path, Type type) {
      if (cache.TryGetValue((path, type), out var hit) && hit) return hit;
      var json = description(path);
      Object result;
      if (json != null && (type == null || type.IsAssignableFrom(typeof(GameObject)))) result = build(JObject.Parse(json));
      else result = placeholder(path, type ?? kindAt(path));
      return cache[(path, type)] = result;
    }
    public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };

    static Assembly holding(string resource) =>
      AppDomain.CurrentDomain.GetAssemblies().FirstOrDefault(asm => !asm.IsDynamic && asm.GetManifestResourceNames().Contains(resource));

    static string description(string path) {
      var asm = holding(path + ".json");
      if (asm == null) return null;
      using var reader = new System.IO.StreamReader(asm.GetManifestResourceStream(path + ".json"));
      return reader.ReadToEnd();
    }

    static Type kindAt(string path) => kinds.FirstOrDefault(k => holding(path + k.Key) != null).Value ?? typeof(Texture2D);

    static Object placeholder(string path, Type type) {
      Object o;
      if (type == typeof(GameObject)) {
        Engine.building = true;
        try { o = new GameObject(); } finally { Engine.building = false; }
      } else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(64, 64);
      else if (type == typeof(Material)) o = new Material(Shader.Find("Diffuse"));
      else if (typeof(Component).IsAssignableFrom(type)) return null;
      else o = (Object)Activator.CreateInstance(type, true);
      o.name = path;
      return o;
    }

    static GameObject build(JObject root) {
      var byName = new Dictionary<string, GameObject>();
      var fields = new List<(Component, JObject)>();
      Engine.building = true;
      try {
        var go = buildObject(root, null, byName, fields);
        foreach (var (c, f) in fields)
          foreach (var p in f.Properties()) setMember(c, p.Name, p.Value, byName);
        return go;
      } finally { Engine.building = false; }
    }

    static GameObject buildObject(JObject o, Transform parent, Dictionary<string, GameObject> byName, List<(Component, JObject)> fields) {
      var go = new GameObject((string)o["name"] ?? "GameObject");
      byName.TryAdd(go.name, go);
      if (o["tag"] != null) go.tag = (string)o["tag"];
      if (o["layer"] != null) go.layer = (int)o["layer"];
      if (o["active"] != null && !(bool)o["active"]) go.SetActive(false);
      if (parent != null) go.transform.SetParent(parent, false);
      if (o["position"] != null) go.transform.localPosition = (Vector3)value(o["position"], typeof(Vector3), byName);
      if (o["rotation"] != null) go.transform.localRotation = (Quaternion)value(o["rotation"], typeof(Quaternion), byName);
      if (o["scale"] != null) go.transform.localScale = (Vector3)value(o["scale"], typeof(Vector3), byName);
      var claimed = new List<Component>();
      foreach (JObject c in o["components"] ?? new JArray()) {
        var type = Engine.findType((string)c["type"]);
        var comp = go.GetComponents(type).FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
        claimed.Add(comp);
        if (c["fields"] is JObject f) fields.Add((comp, f));
      }
      foreach (JObject child in o["children"] ?? new JArray()) buildObject(child, go.transform, byName, fields);
      return go;
    }

    static void setMember(object target, string name, JToken token, Dictionary<string, GameObject> byName) {
      const BindingFlags flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
      for (var t = target.GetType(); t != null; t = t.BaseType) {
        var f = t.GetField(name, flags);
        if (f != null) { f.SetValue(target, value(token, f.FieldType, byName)); return; }
        var p = t.GetProperty(name, flags);
        if (p != null && p.CanWrite) { p.SetValue(target, value(token, p.PropertyType, byName)); return; }
      }
      throw new ArgumentException(string.Format("{0} has no field {1}", target.GetType().Name, name));
    }

    static object value(JToken token, Type type, Dictionary<string, GameObject> byName) {
      if (token.Type == JTokenType.Null) return null;
      if (typeof(Object).IsAssignableFrom(type) && token.Type == JTokenType.String) {
        var s = (string)token;
        if (!s.StartsWith("@")) return Load(s, type);
        if (!byName.TryGetValue(s.Substring(1), out var go)) throw new ArgumentException("No object named " + s + " in prefab");
        return type == typeof(GameObject) || type == typeof(Object) ? go : go.GetComponent(type);
      }
      if (token is JArray a) {
        if (type == typeof(Vector2)) return new Vector2((float)a[0], (float)a[1]);
        if (type == typeof(Vector3)) return new Vector3((float)a[0], (float)a[1], (float)a[2]);
        if (type == typeof(Quaternion)) return Quaternion.Euler((float)a[0], (float)a[1], (float)a[2]);
        if (type == typeof(Color)) return new Color((float)a[0], (float)a[1], (float)a[2], a.Count > 3 ? (float)a[3] : 1);
        if (type == typeof(Rect)) return new Rect((float)a[0], (float)a[1], (float)a[2], (float)a[3]);
        if (type.IsArray) {
          var arr = Array.CreateInstance(type.GetElementType(), a.Count);
          for (var i = 0; i < a.Count; i++) arr.SetValue(value(a[i], type.GetElementType(), byName), i);
          return arr;
        }
        if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) {
          var list = (IList)Activator.CreateInstance(type);
          foreach (var x in a) list.Add(value(x, type.GetGenericArguments()[0], byName));
          return list;
        }
      }
      if (type.IsEnum) return token.Type == JTokenType.String ? Enum.Parse(type, (string)token) : Enum.ToObject(type, (int)token);
      if (token is JObject o && !type.IsPrimitive && type != typeof(string)) {
        var instance = Engine.newInstance(type);
        foreach (var p in o.Properties()) setMember(instance, p.Name, p.Value, byName);
        return instance;
      }
      return token.ToObject(type);
    }
  }
}

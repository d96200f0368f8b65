// Working replacement for the maker's utility library (TLPLib), written from the game's calls: extension methods on collections, bools and engine types.
using System;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using UnityEngine;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace com.beltelor.TLPLib.Extensions {
  public static class AnyExts {
    public static A tap<A>(this A a, Act<A> f) { f(a); return a; }
    public static B locally<A, B>(this A a, Fn<B> f) { return f(); }
  }

  public static class BoolExts {
    public static Option<A> opt<A>(this bool b, Fn<A> f) { return b ? F.some(f()) : F.none<A>(); }
  }

  public static class CollectionExts {
    public static B[] map<A, B>(this A[] arr, Func<A, B> f) {
      var res = new B[arr.Length];
      for (var i = 0; i < arr.Length; i++) res[i] = f(arr[i]);
      return res;
    }

    public static A[] concat<A>(this A[] arr, params A[][] others) {
      return arr.Concat(others.SelectMany(o => o)).ToArray();
    }

    public static Option<A> random<A>(this A[] arr) {
      return arr.Length == 0 ? F.none<A>() : F.some(arr[Random.Range(0, arr.Length)]);
    }

    public static Option<A> get<A>(this IList<A> list, int index) {
      return index >= 0 && index < list.Count ? F.some(list[index]) : F.none<A>();
    }

    public static Option<int> indexWhere<A>(this IList<A> list, Fn<A, bool> predicate) {
      for (var i = 0; i < list.Count; i++) if (predicate(list[i])) return F.some(i);
      return F.none<int>();
    }

    public static IList<A> toIList<A>(this IList<A> list) { return list; }

    public static string asString<A>(this IEnumerable<A> enumerable) {
      return "[" + string.Join(", ", enumerable.Select(a => a == null ? "null" : a.ToString())) + "]";
    }
  }

  public static class UnityObjectExts {
    public static A clone<A>(this A obj) where A : Object { return (A) Object.Instantiate(obj); }
  }

  public static class GameObjectExts {
    public static void setLayerRecursively(this GameObject go, int layer) {
      go.layer = layer;
      foreach (Transform child in go.transform) child.gameObject.setLayerRecursively(layer);
    }

    // Calls f once a frame while it returns true and go exists.
    public static void everyFrame(this GameObject go, Fn<bool> f) {
      ASync.EveryFrame(ASync.behaviourOn(go), f);
    }

    // Calls f once a frame for as long as go exists.
    public static void everyFrame(this GameObject go, Action f) {
      go.everyFrame(() => { f(); return true; });
    }
  }

  public static class TransformExts {
    public static void setPosition(this Transform t, Option<float> y) {
      var p = t.position;
      t.position = new Vector3(p.x, y.getOrElse(p.y), p.z);
    }

    public static void setScale(this Transform t, Option<float> x, Option<float> y) {
      var s = t.localScale;
      t.localScale = new Vector3(x.getOrElse(s.x), y.getOrElse(s.y), s.z);
    }
  }

  public static class Texture2DExts {
    public static void fill(this Texture2D texture, Color color) {
      var pixels = new Color[texture.width * texture.height];
      for (var i = 0; i < pixels.Length; i++) pixels[i] = color;
      texture.SetPixels(pixels);
      texture.Apply();
    }
  }

  public static class ColorExts {
    public static Color with(this Color c, float a) {
      return new Color(c.r, c.g, c.b, a);
    }

    public static Color withAlpha(this Color c, float alpha) { return c.with(a: alpha); }
  }

  public static class RectExts {
    // Scales the rect by the factor around its centre.
    public static Rect scale(this Rect r, float factor) {
      var w = r.width * factor;
      var h = r.height * factor;
      return new Rect(r.center.x - w / 2, r.center.y - h / 2, w, h);
    }
  }
}

/*
 * Immutable id and name of a Facebook application, built from an already deserialized JSON object.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Utils.Facebook {
  public class FBApp {
    public readonly string id;
    public readonly string name;

    public FBApp(string id, string name) {
      this.id = id;
      this.name = name;
    }

    public override string ToString() {
      return string.Format("FBApp<id: {0}, name: {1}>", id, name);
    }

    /// <summary>
    /// Expects a Dictionary&lt;string, object&gt; holding string "id" and "name". A missing key or
    /// a different type throws.
    /// </summary>
    public static FBApp fromJson(object json) {
      var dict = (Dictionary<string, object>) json;
      return new FBApp((string) dict["id"], (string) dict["name"]);
    }
  }
}

// Working replacement for Loom: actions queued from any thread run on the main loop's next frame, in Loom.Current's Update.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Loom : MonoBehaviour {
  static readonly List<Action> queue = new List<Action>();
  static Loom current;

  // Made (or made anew, after a reset destroyed it) on first use; call it from the main thread.
  public static Loom Current {
    get {
      if (current == null) {
        var go = new GameObject("Loom");
        DontDestroyOnLoad(go);
        current = go.AddComponent<Loom>();
      }
      return current;
    }
  }

  public static void QueueOnMainThread(Action action) {
    lock (queue) queue.Add(action);
  }

  void Update() {
    Action[] actions;
    lock (queue) {
      actions = queue.ToArray();
      queue.Clear();
    }
    foreach (var action in actions) action();
  }
}

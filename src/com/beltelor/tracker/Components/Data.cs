/*
 * Unity component that holds a serialized tracker.Data snapshot. setFrom replaces the snapshot,
 * set writes it back onto an InGameHandling object, and ToString pairs the GameObject name with
 * the snapshot.
 */
using System;
using Configuration;
using Orbot;
using UnityEngine;
using Random = UnityEngine.Random;

namespace com.beltelor.tracker.Components {
  public class Data : MonoBehaviour {
    public KeyCode hotkey;

    [SerializeField] tracker.Data data;

    public void setFrom(tracker.Data source) {
      data = source;
    }

    public void set(InGameHandling target) {
      data.set(target);
    }

    public override string ToString() {
      return $"{name}: {data}";
    }
  }
}

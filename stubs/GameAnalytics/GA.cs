// Stand-in for GameAnalytics: keeps the design events it is given (name, value or null, position or null) and sends nothing.
using System.Collections.Generic;
using UnityEngine;

public static class GA {
  public static class API {
    public static class Design {
      public static readonly List<object[]> events = new List<object[]>();

      public static void NewEvent(string eventName) { events.Add(new object[] { eventName, null, null }); }

      public static void NewEvent(string eventName, float eventValue) { events.Add(new object[] { eventName, eventValue, null }); }

      public static void NewEvent(string eventName, float eventValue, Vector3 trackPosition) {
        events.Add(new object[] { eventName, eventValue, trackPosition });
      }
    }
  }
}

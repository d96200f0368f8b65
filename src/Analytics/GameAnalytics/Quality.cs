/*
 * Accepts log callbacks as an IQuality handler but ignores every one.
 */
using UnityEngine;

namespace Analytics.GameAnalytics {
  public class Quality : IQuality {
    public void logHandler(string logString, string stackTrace, LogType type) { }
  }
}

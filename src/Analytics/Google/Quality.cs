/*
 * Accepts log callbacks as an IQuality handler but ignores every one.
 */
using UnityEngine;

namespace Analytics.Google {
  public class Quality : IQuality {
    public void logHandler(string logString, string stackTrace, LogType type) { }
  }
}

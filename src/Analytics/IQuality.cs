/*
 * logHandler matches Application.logMessageReceived, which instance subscribes it to.
 */
using UnityEngine;

namespace Analytics {
  public interface IQuality {
    void logHandler(string logString, string stackTrace, LogType type);
  }
}

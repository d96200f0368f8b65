/*
 * Keeps only Unity error and exception log callbacks and forwards each one as a title and a full
 * message to a subclass's error method. The title is the text up to and including the first line
 * break, or the whole string if it has none.
 */
using System;
using UnityEngine;

namespace Analytics {
  public abstract class QualityBase: IQuality {
    protected abstract void error(string title, string message, LogType type);

    public void logHandler(string logString, string stackTrace, LogType type) {
      if (type == LogType.Error || type == LogType.Exception) prepareError(logString, stackTrace, type);
    }

    void prepareError(string logString, string stackTrace, LogType type) {
      var index = logString.IndexOf('\n');
      var title = index == -1 ? logString : logString.Substring(0, index + 1);
      // The message repeats the full log text, then a blank line and the stack trace.
      var message = string.Format("{0}\n\nStacktrace:\n{1}", logString, stackTrace);
      error(title, message, type);
    }
  }
}

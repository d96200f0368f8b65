using System;
using System.Collections.Generic;
using System.Linq;

namespace Utils.PersistentStorage {
  /// <summary>
  /// Ids waiting for completion are kept in a PersistentStringSet until completed, so one that
  /// fails (for example while offline) is tried again by a later startCompletion, also after a
  /// restart. An id already being completed is not started twice.
  /// </summary>
  internal class PersistentCompleter {
    private readonly PersistentStringSet pending;
    private readonly HashSet<string> inProgress = new HashSet<string>();
    private readonly Action<PersistentCompleter, string> complete;

    public PersistentCompleter(string prefName, Action<PersistentCompleter, string> complete) {
      pending = new PersistentStringSet(prefName);
      this.complete = complete;
    }

    public void add(string id) {
      pending.Add(id);
      start(id);
    }

    public void startCompletion() {
      // A copy, since a completion may finish at once and remove its id from the set.
      foreach (var id in pending.ToArray()) start(id);
    }

    private void start(string id) {
      if (inProgress.Add(id)) complete(this, id);
    }

    public void completed(string id) {
      inProgress.Remove(id);
      pending.Remove(id);
    }

    public void completionFailed(string id) {
      inProgress.Remove(id);
    }
  }
}

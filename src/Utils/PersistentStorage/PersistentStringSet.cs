/*
 * Keeps a set of strings in PlayerPrefs under one key, joined with '|'. The constructor loads and
 * splits the stored value, and Add or Remove writes the whole set back only when the set actually
 * changed. Add, Contains and Remove lock on the backing set.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Utils.PersistentStorage {
  internal class PersistentStringSet: IEnumerable<string> {
    private readonly HashSet<string> backing = new HashSet<string>();
    private const char SEPARATOR_CHAR = '|';
    private const string SEPARATOR_STR = "|";
    private readonly string prefName;

    public PersistentStringSet(string prefName) {
      this.prefName = prefName;
      var str = PlayerPrefs.GetString(prefName, string.Empty);
      // An absent or empty pref yields an empty set rather than one holding an empty string.
      if (str != string.Empty) {
        foreach (var s in str.Split(SEPARATOR_CHAR)) backing.Add(s);
      }
    }

    IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    
    public bool Add(string item) {
      var res = false;
      lock (backing) {
        res = backing.Add(item);
        if (res) save();
      }
      return res;
    }

    public bool Contains(string item) {
      lock (backing) {
        return backing.Contains(item);
      }
    }

    public bool Remove(string item) {
      var res = false;
      lock (backing) {
        res = backing.Remove(item);
        if (res) save();
      }
      return res;
    }

    void save() => PlayerPrefsExts.SetStringAndSave(prefName, string.Join(SEPARATOR_STR, backing.ToArray()));

    public IEnumerator<string> GetEnumerator() => backing.GetEnumerator();
  }
}

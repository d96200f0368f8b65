/*
 * Lazily created singleton that wraps FB.Init. isInitialized becomes true, and the optional
 * callback runs, only when the SDK's init callback fires.
 */
using System;
using com.beltelor.TLPLib.Concurrent;
using com.beltelor.TLPLib.Functional;
using Facebook;
using UnityEngine;

namespace utils {
  public class GameFB {
    private GameFB() {}
    private static GameFB _instance;
    public static GameFB i { get { return _instance ?? (_instance = new GameFB()); } }
    public bool isInitialized { get; private set; }

    public void init(Action onInit = null) {
      Debug.Log("Initializing Facebook");

      FB.Init(delegate {
        Debug.Log("Facebook initialized");
        // Set before onInit runs, so the callback already sees isInitialized as true.
        isInitialized = true;

        if (onInit != null) onInit();
      });
    }
  }
}

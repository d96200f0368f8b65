// Stand-in for the Facebook SDK: records what it is asked and answers as a service that is not there (never logged in, every request an error).
using System;
using System.Collections.Generic;
using UnityEngine;

public class FBResult {
  public readonly string Error;
  public readonly string Text;
  public readonly Texture2D Texture;

  public FBResult(string text, string error = null) {
    Text = text;
    Error = error;
  }
}

namespace Facebook {
  public delegate void FacebookDelegate(FBResult result);

  public enum HttpMethod { GET }

  public static class FB {
    const string NOT_AVAILABLE = "Facebook is not available";
    public static readonly List<string> calls = new List<string>();

    public static string AppId { get { return ""; } }
    public static string UserId { get { return ""; } }
    // Test-only: only a test sets this, to see the screens of a logged-in player. No game or host code sets it.
    public static bool testLoggedIn;
    public static bool IsLoggedIn { get { return testLoggedIn; } }

    public static void Init(Action onInitComplete) {
      calls.Add("Init");
      onInitComplete();
    }

    public static void Login(string scope, FacebookDelegate callback) {
      calls.Add("Login " + scope);
      callback(new FBResult("", NOT_AVAILABLE));
    }

    public static void API(string query, HttpMethod method, FacebookDelegate callback) {
      calls.Add("API " + method + " " + query);
      callback(new FBResult("", NOT_AVAILABLE));
    }
  }
}

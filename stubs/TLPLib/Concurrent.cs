// Working replacement for the maker's utility library (TLPLib), written from the game's calls: futures, stoppable coroutines, ASync on the engine's frame loop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Functional;
using com.beltelor.TLPLib.Reactive;
using UnityEngine;
using Object = UnityEngine.Object;

namespace com.beltelor.TLPLib.Concurrent {
  public abstract class Future<A> {
    public abstract Option<Try<A>> value { get; }
    public abstract void onComplete(Act<Try<A>> f);

    public Option<A> pureValue { get { return value.flatMap(t => t.value); } }

    public void onSuccess(Act<A> f) { onComplete(t => t.value.each(f)); }

    public Future<B> map<B>(Fn<A, B> f) {
      var p = new FutureImpl<B>();
      onComplete(t => t.value.voidFold(() => p.completeError(t.exception.get), a => p.completeSuccess(f(a))));
      return p;
    }

    public Future<B> flatMap<B>(Fn<A, Future<B>> f) {
      var p = new FutureImpl<B>();
      onComplete(t => t.value.voidFold(() => p.completeError(t.exception.get), a => f(a).onComplete(p.complete)));
      return p;
    }

    /// <summary>
    /// Because Tpl keeps only its first part in this stub, the pair from zip carries a but not b,
    /// though it still waits for other to succeed and fails if other fails.
    /// </summary>
    public Future<Tpl<A, B>> zip<B>(Future<B> other) {
      return flatMap(a => other.map(b => new Tpl<A, B>(a, b)));
    }
  }

  public class FutureImpl<A> : Future<A> {
    Option<Try<A>> result;
    readonly List<Act<Try<A>>> listeners = new List<Act<Try<A>>>();

    public override Option<Try<A>> value { get { return result; } }

    public override void onComplete(Act<Try<A>> f) {
      if (result.isDefined) f(result.get);
      else listeners.Add(f);
    }

    public void complete(Try<A> t) {
      if (result.isDefined) throw new IllegalStateException("Future already completed with " + result.get + ", tried " + t);
      result = F.some(t);
      foreach (var f in listeners) f(t);
      listeners.Clear();
    }

    public void completeSuccess(A a) { complete(new Try<A>(a)); }
    public void completeError(Exception ex) { complete(new Try<A>(ex)); }
  }

  public static class Future {
    public static Future<A[]> sequence<A>(IEnumerable<Future<A>> futures) {
      var list = futures.ToList();
      var p = new FutureImpl<A[]>();
      var results = new A[list.Count];
      var left = list.Count;
      if (left == 0) p.completeSuccess(results);
      for (var i = 0; i < list.Count; i++) {
        var idx = i;
        list[i].onComplete(t => {
          if (p.value.isDefined) return;
          if (t.exception.isDefined) { p.completeError(t.exception.get); return; }
          results[idx] = t.value.get;
          if (--left == 0) p.completeSuccess(results);
        });
      }
      return p;
    }
  }

  // Runs an enumerator on a behaviour through StartCoroutine until it ends or is stopped.
  public class Coroutine {
    bool stopped;

    public Coroutine(MonoBehaviour behaviour, IEnumerator enumerator) {
      behaviour.StartCoroutine(run(enumerator));
    }

    IEnumerator run(IEnumerator enumerator) {
      while (!stopped && enumerator.MoveNext()) yield return enumerator.Current;
    }

    public void stop() { stopped = true; }
  }

  class ASyncHelperBehaviour : MonoBehaviour {}

  class ASyncMainBehaviour : ASyncHelperBehaviour {
    void OnApplicationPause(bool paused) { ASync.appPause.push(paused); }
  }

  public static class ASync {
    static ASyncMainBehaviour _behaviour;
    internal static readonly Subject<bool> appPause = new Subject<bool>();

    // Hidden object that runs the library's coroutines; created again after an engine reset destroyed it.
    static MonoBehaviour behaviour {
      get {
        if (!_behaviour) {
          var go = new GameObject("TLPLib ASync");
          Object.DontDestroyOnLoad(go);
          _behaviour = go.AddComponent<ASyncMainBehaviour>();
        }
        return _behaviour;
      }
    }

    internal static MonoBehaviour behaviourOn(GameObject go) {
      var b = go.GetComponent<ASyncHelperBehaviour>();
      return b ? b : go.AddComponent<ASyncHelperBehaviour>();
    }

    public static IRxObservable<bool> onAppPause { get { var _ = behaviour; return appPause; } }

    public static Coroutine NextFrame(Action action) {
      return new Coroutine(behaviour, nextFrame(action));
    }

    static IEnumerator nextFrame(Action action) {
      yield return null;
      action();
    }

    public static Coroutine WithDelay(float seconds, MonoBehaviour behaviour, Action action) {
      return new Coroutine(behaviour, withDelay(seconds, action));
    }

    static IEnumerator withDelay(float seconds, Action action) {
      yield return new WaitForSeconds(seconds);
      action();
    }

    // Calls f now and then once a frame while it returns true.
    public static Coroutine EveryFrame(Fn<bool> f) { return EveryFrame(behaviour, f); }

    internal static Coroutine EveryFrame(MonoBehaviour behaviour, Fn<bool> f) {
      return new Coroutine(behaviour, everyFrame(f));
    }

    static IEnumerator everyFrame(Fn<bool> f) {
      while (f()) yield return null;
    }

    // Calls f every given seconds while it returns true; stops when go is destroyed.
    public static Coroutine EveryXSeconds(float seconds, GameObject go, Fn<bool> f) {
      return new Coroutine(behaviourOn(go), everyXSeconds(seconds, f));
    }

    static IEnumerator everyXSeconds(float seconds, Fn<bool> f) {
      var wait = new WaitForSeconds(seconds);
      do yield return wait; while (f());
    }

    // Runs action at the end of this frame, after the camera has rendered.
    public static Coroutine NextPostRender(Camera camera, Action action) {
      return new Coroutine(behaviourOn(camera.gameObject), endOfFrame(action));
    }

    static IEnumerator endOfFrame(Action action) {
      yield return new WaitForEndOfFrame();
      action();
    }
  }
}

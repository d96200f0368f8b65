// Working replacement for GoKit tweens: chains of Vector3 property tweens, run on the engine's frame loop by a hidden Go component.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Three eases only; GoKit's GoEaseType offers many more, such as sine, quad, cubic, elastic and
/// bounce.
/// </summary>
public enum GoEaseType { Linear, ExpoOut, ExpoInOut }

public enum GoLoopType { RestartFromBeginning, PingPong }

/// <summary>
/// Only Vector3 properties, through scale and vector3XProp; GoKit's config also tweens position,
/// rotation, colours, floats and more.
/// </summary>
public class GoTweenConfig {
  internal class Prop {
    public string name;
    public bool xOnly;
    public Vector3 end;
  }

  internal readonly List<Prop> props = new List<Prop>();
  internal GoEaseType easeType;

  public GoTweenConfig scale(float endValue) {
    props.Add(new Prop { name = "localScale", end = new Vector3(endValue, endValue, endValue) });
    return this;
  }

  public GoTweenConfig vector3XProp(string propertyName, float endValue) {
    props.Add(new Prop { name = propertyName, xOnly = true, end = new Vector3(endValue, 0, 0) });
    return this;
  }

  public GoTweenConfig setEaseType(GoEaseType easeType) {
    this.easeType = easeType;
    return this;
  }
}

public class GoTweenCollectionConfig {
  internal int iterations = 1;
  internal GoLoopType loopType;
  internal Action<GoTweenChain> onCompleteHandler;

  public GoTweenCollectionConfig setIterations(int iterations, GoLoopType loopType) {
    this.iterations = iterations;
    this.loopType = loopType;
    return this;
  }

  public GoTweenCollectionConfig onComplete(Action<GoTweenChain> onComplete) {
    onCompleteHandler = onComplete;
    return this;
  }
}

public class GoTween {
  public readonly float duration;
  readonly object target;
  readonly GoTweenConfig config;
  readonly Action<GoTween> onComplete;
  // Property values when the tween was first reached; null until then.
  Vector3[] starts;
  float time;

  public GoTween(object target, float duration, GoTweenConfig config, Action<GoTween> onComplete = null) {
    this.target = target;
    this.duration = duration;
    this.config = config;
    this.onComplete = onComplete;
  }

  internal void setTime(float newTime) {
    if (starts != null && newTime == time) return;
    var unityObject = target as UnityEngine.Object;
    if (target is UnityEngine.Object && unityObject == null) return;
    if (starts == null) starts = config.props.ConvertAll(get).ToArray();
    var wasDone = time >= duration;
    time = newTime;
    var k = ease(config.easeType, duration > 0 ? time / duration : 1);
    for (var i = 0; i < starts.Length; i++) {
      var prop = config.props[i];
      var start = starts[i];
      var value = get(prop);
      if (prop.xOnly) value.x = start.x + (prop.end.x - start.x) * k;
      else value = start + (prop.end - start) * k;
      set(prop, value);
    }
    if (time >= duration && !wasDone && onComplete != null) onComplete(this);
  }

  // The named Vector3 member of the target: a property or a field.
  Vector3 get(GoTweenConfig.Prop prop) {
    var property = target.GetType().GetProperty(prop.name);
    return (Vector3) (property != null ? property.GetValue(target) : target.GetType().GetField(prop.name).GetValue(target));
  }

  void set(GoTweenConfig.Prop prop, Vector3 value) {
    var property = target.GetType().GetProperty(prop.name);
    if (property != null) property.SetValue(target, value);
    else target.GetType().GetField(prop.name).SetValue(target, value);
  }

  static float ease(GoEaseType type, float t) {
    if (type == GoEaseType.Linear || t <= 0 || t >= 1) return t;
    if (type == GoEaseType.ExpoOut) return 1 - (float) Math.Pow(2, -10 * t);
    return t < 0.5f ? (float) Math.Pow(2, 20 * t - 10) / 2 : (2 - (float) Math.Pow(2, 10 - 20 * t)) / 2;
  }
}

// Runs its tweens one after another (delays between), for a number of iterations, restarting or ping-ponging.
public class GoTweenChain {
  public bool autoRemoveOnComplete;
  readonly GoTweenCollectionConfig config;
  readonly List<GoTween> tweens = new List<GoTween>();
  readonly List<float> offsets = new List<float>();
  float duration, elapsed, position;
  bool running, done, destroyed;

  public GoTweenChain(GoTweenCollectionConfig config) { this.config = config; }

  float totalDuration { get { return duration * config.iterations; } }

  public void append(GoTween tween) {
    offsets.Add(duration);
    tweens.Add(tween);
    duration += tween.duration;
  }

  public void appendDelay(float delay) { duration += delay; }

  public void play() {
    if (destroyed) return;
    running = true;
    Go.add(this);
  }

  public void pause() { running = false; }

  public void restart() {
    goTo(0);
    play();
  }

  public void complete() {
    if (done || destroyed) return;
    goTo(totalDuration);
    finish();
  }

  public void destroy() {
    destroyed = true;
    running = false;
    Go.remove(this);
  }

  internal void update(float deltaTime) {
    if (!running) return;
    goTo(elapsed + deltaTime);
    if (elapsed >= totalDuration) finish();
  }

  public void goTo(float time) {
    time = Mathf.Clamp(time, 0, totalDuration);
    if (time > elapsed)
      for (var i = iteration(elapsed) + 1; i <= iteration(time); i++) {
        sweep(reversed(i - 1) ? 0 : duration);
        sweep(reversed(i) ? duration : 0);
      }
    var local = time - iteration(time) * duration;
    sweep(reversed(iteration(time)) ? duration - local : local);
    elapsed = time;
    done = done && time >= totalDuration;
  }

  int iteration(float time) {
    return duration > 0 ? Math.Min((int) (time / duration), config.iterations - 1) : 0;
  }

  bool reversed(int iteration) { return config.loopType == GoLoopType.PingPong && iteration % 2 == 1; }

  // Moves the tweens from position to the given position, visiting them in the direction of travel.
  void sweep(float to) {
    var from = position;
    position = to;
    for (var j = 0; j < tweens.Count; j++) {
      var i = to >= from ? j : tweens.Count - 1 - j;
      var start = offsets[i];
      var end = start + tweens[i].duration;
      if (start <= Math.Max(from, to) && end >= Math.Min(from, to))
        tweens[i].setTime(Mathf.Clamp(to - start, 0, tweens[i].duration));
    }
  }

  void finish() {
    done = true;
    running = false;
    Go.remove(this);
    if (autoRemoveOnComplete) destroyed = true;
    if (config.onCompleteHandler != null) config.onCompleteHandler(this);
  }
}

// The hidden driver; a destroyed one (say by a test reset) takes its chains with it and is made anew on the next play.
public class Go : MonoBehaviour {
  static Go instance;
  readonly List<GoTweenChain> chains = new List<GoTweenChain>();

  internal static void add(GoTweenChain chain) {
    if (instance == null) {
      var go = new GameObject("GoKit");
      DontDestroyOnLoad(go);
      instance = go.AddComponent<Go>();
    }
    if (!instance.chains.Contains(chain)) instance.chains.Add(chain);
  }

  internal static void remove(GoTweenChain chain) {
    if (instance != null) instance.chains.Remove(chain);
  }

  void Update() {
    foreach (var chain in chains.ToArray()) chain.update(Time.deltaTime);
  }
}

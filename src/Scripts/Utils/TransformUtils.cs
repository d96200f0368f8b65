/*
 * Runs a frame-by-frame tween over a group of scene objects. Start and end values are computed
 * once per target, then a caller-supplied action gets a 0 to 1 progress each frame through a
 * helper that also reports whether any target loops. Looping targets swap start and end after each
 * pass.
 */
using com.beltelor.TLPLib.Extensions;
using UnityEngine;
using System.Collections;
using System;

namespace Scripts.Utils {
public static class TransformUtils {
  public delegate void TransformAction<in T>(GameObject target, T start, T end, float progress); 

  /// <summary>
  /// Tweens each target from startFunc(target) to endFunc(start) over durationMs. If any
  /// target loops, it ping-pongs forever, swapping start and end each pass.
  /// </summary>
  public static IEnumerator transformCoroutine<T>(OnTriggerMonoBehaviour.Target[] targets, int durationMs, Func<GameObject, T> startFunc, Func<T, T> endFunc, TransformAction<T> transformAction) {
    var duration = durationMs / 1000f;
    var starts = targets.map(t => startFunc(t.gameObject));
    var ends = starts.map(endFunc);
    var invoke = true;
    var firstInvocation = true;

    while (invoke) {
      var startTime = Time.time;
      var endTime = startTime + duration;
      var hasLoop = false;

      while (Time.time <= endTime) {
        // Elapsed fraction of the pass: 0.75 s into a 1.5 s pass gives 0.5.
        var progress = (Time.time - startTime) / duration;
        hasLoop = invokeTransformAction(targets, transformAction, starts, hasLoop, firstInvocation, ends, progress);
        yield return null;
      }
      // One last step at exactly 1, so targets land on their end values even when the last in-loop
      // frame stopped short.
      invokeTransformAction(targets, transformAction, starts, hasLoop, firstInvocation, ends, 1);

      firstInvocation = false;

      if (hasLoop) {
        var tmp = starts;
        starts = ends;
        ends = tmp;
      }
      else {
        invoke = false;
      }
    }
  }

  private static bool invokeTransformAction<T>(OnTriggerMonoBehaviour.Target[] targets, TransformAction<T> transformAction, T[] starts, bool hasLoop, bool firstInvocation, T[] ends, float progress) {
    for (var i = 0; i < starts.Length; i++) {
      var t = targets[i];
      if (!hasLoop) {
        if (t.loop) hasLoop = true;
      }
      // After the first pass only looping targets are moved, so non-looping ones stay at their end
      // values.
      if (!t.loop && !firstInvocation) continue;

      var start = starts[i];
      var end = ends[i];

      transformAction(t.gameObject, start, end, progress);
    }

    return hasLoop;
  }
}}

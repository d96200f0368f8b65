/*
 * Starts subclass-defined transformations of configured targets when a collider with the required
 * tag enters this trigger. Targets are grouped by delay, and each group runs in its own coroutine,
 * either at once or after waiting that many seconds. The delayed overload waits, then runs the
 * abstract per-group coroutine to completion.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.beltelor.TLPLib.Functional;
using UnityEngine;

public abstract class OnTriggerMonoBehaviour : MonoBehaviour {
	[System.Serializable]
	public class Target {
		public GameObject gameObject;
		public float delay;
		public bool loop;

		public Target(GameObject gameObject, float delay, bool loop) {
			this.gameObject = gameObject;
			this.delay = delay;
			this.loop = loop;
		}

		public override string ToString() {
			return
				string.Format(
					"[Target: gameObject={0}, delay={1}, loop={2}]",
					gameObject, delay, loop);
		}
	}

	public string triggeredByTag = GeneralInfo.TAG_PLAYER;
	public Target[] targets;

	public void OnTriggerEnter(Collider triggerCollider) {
		if(triggerCollider.gameObject.CompareTag(triggeredByTag ) ) { 
			// Only exactly equal float delays share a group: delays 0, 1.5 and 1.5 start two
			// coroutines, one for one target and one for two.
			foreach(var targetGrouped in targets.GroupBy(t => t.delay)) {
				var delay = targetGrouped.Key;
				var targetsWithSameDelay = targetGrouped.ToArray();
				// A zero delay skips WaitForSeconds, so the group starts during this trigger event
				// instead of a later frame.
				if(delay == 0) {
					StartCoroutine(transformTargets(targetsWithSameDelay));
				}
				else {
					StartCoroutine(transformTargets(delay, targetsWithSameDelay));
				}
			}
		}
	}

  protected abstract IEnumerator transformTargets(Target[] scriptTargets);

	protected IEnumerator transformTargets(float delay, Target[] targets) {
		yield return new WaitForSeconds(delay);
		// Yielding the nested coroutine makes this one finish only after the subclass's work does.
		yield return StartCoroutine(transformTargets(targets));
    }
}

/*
 * Checks scene assertions: each AssertionComponent holds a comparer between properties of two
 * objects, and Assertions.CheckAssertions evaluates them only when Engine.debugBuild is on. Each
 * run raises checksPerformed, and a failed comparison sets hasFailed and logs an exception line.
 */
using UnityEngine;
using UnityEngine.StandIn;
using UnityTest;
using Xunit;

public class TrackerTests {
  [Fact]
  public void sceneAssertionsCompareBoolsAndColliderBoundsInDebugBuildsOnly() {
    Harness.fresh();
    var a = new GameObject("A", typeof(BoxCollider));
    var b = new GameObject("B", typeof(BoxCollider));
    // Unit boxes 0.5 apart overlap and both objects are active, so both checks pass.
    b.transform.position = new Vector3(0.5f, 0, 0);
    var checks = new GameObject("Checks");
    var overlap = checks.AddComponent<AssertionComponent>();
    overlap.Action = new ColliderComparer { go = a, thisPropertyPath = "BoxCollider.bounds", other = b, otherPropertyPath = "BoxCollider.bounds" };
    var same = checks.AddComponent<AssertionComponent>();
    same.Action = new BoolComparer { go = a, thisPropertyPath = "activeSelf", other = b, otherPropertyPath = "activeSelf" };

    Assertions.CheckAssertions();
    // Without debugBuild nothing is evaluated.
    Assert.Equal(0, overlap.checksPerformed);

    Engine.debugBuild = true;
    Assertions.CheckAssertions();
    Assert.Equal((1, false, 1, false), (overlap.checksPerformed, overlap.hasFailed, same.checksPerformed, same.hasFailed));

    // At 5 apart the boxes no longer touch and B is inactive, so both comparers fail.
    b.transform.position = new Vector3(5, 0, 0);
    b.SetActive(false);
    Assertions.CheckAssertions();
    Assert.Equal((2, true, 2, true), (overlap.checksPerformed, overlap.hasFailed, same.checksPerformed, same.hasFailed));
    Assert.Contains(Engine.log, l => l.StartsWith("Exception: Exception: ColliderComparer assertion failed"));
    Assert.Contains(Engine.log, l => l.StartsWith("Exception: Exception: BoolComparer assertion failed"));

    var apart = checks.AddComponent<AssertionComponent>();
    apart.Action = new ColliderComparer { go = a, thisPropertyPath = "BoxCollider.bounds", other = b,
      otherPropertyPath = "BoxCollider.bounds", compareType = ColliderComparer.CompareType.DoesNotIntersect };
    // Passing one component runs only that one, and DoesNotIntersect passes for the separated
    // boxes.
    Assertions.CheckAssertions(apart);
    Assert.False(apart.hasFailed);
  }
}

using Orbot;
using UnityEngine;
using UnityEngine.StandIn;
using UnityTest;
using Xunit;
using TrackerData = com.beltelor.tracker.Data;

public class TrackerTests {
  static InGameHandling orbot() {
    var cam = new GameObject("Player Camera");
    cam.AddComponent<OrbotCamera>();
    new GameObject("wind").AddComponent("SpeedWind").transform.parent = cam.transform;
    var ball = new GameObject("PlayerBall");
    ball.SetActive(false);
    ball.AddComponent<Rigidbody>().useGravity = false;
    var meta = ball.AddComponent<ballMeta>();
    meta.actualBall = new GameObject("model", typeof(MeshRenderer));
    meta.actualBall.AddComponent<robotRenderer>().rendererGameObject = meta.actualBall;
    meta.trail = new GameObject("trail", typeof(MeshRenderer));
    var orbot = ball.AddComponent<InGameHandling>();
    ball.SetActive(true);
    orbot.init(0, cam.GetComponent<OrbotCamera>());
    return orbot;
  }

  [Fact]
  public void trackerDataGivesBackPositionRotationVelocityCameraAndMovementState() {
    Harness.fresh();
    var o = orbot();
    o.transform.position = new Vector3(1, 2, 3);
    o.transform.rotation = Quaternion.Euler(0, 30, 0);
    o.rigidbody.velocity = new Vector3(0, -1, 7);
    o.camera.transform.position = new Vector3(1, 5, -2);
    o.camera.transform.rotation = Quaternion.Euler(20, 0, 0);
    o.MP.stepY = 1.5f;
    o.MP.running = true;
    var saved = TrackerData.init(o);

    o.transform.position = new Vector3(9, 9, 9);
    o.transform.rotation = Quaternion.Euler(0, 180, 0);
    o.rigidbody.velocity = Vector3.zero;
    o.camera.transform.position = Vector3.zero;
    o.camera.transform.rotation = Quaternion.identity;
    o.MP.stepY = 4;
    o.MP.running = false;
    saved.set(o);

    Assert.Equal(new Vector3(1, 2, 3), o.transform.position);
    Assert.Equal(30, o.transform.eulerAngles.y, 3);
    Assert.Equal(new Vector3(0, -1, 7), o.rigidbody.velocity);
    Assert.Equal(new Vector3(1, 5, -2), o.camera.transform.position);
    Assert.Equal(20, o.camera.transform.eulerAngles.x, 3);
    Assert.Equal(1.5f, o.MP.stepY);
    Assert.True(o.MP.running);

    new GameObject("Tracker").AddComponent<com.beltelor.tracker.Tracker>();
    Assert.Contains("Exception: Exception: Tracker is broken right now! Fix it to support multiplayer!", Engine.log);
  }

  [Fact]
  public void sceneAssertionsCompareBoolsAndColliderBoundsInDebugBuildsOnly() {
    Harness.fresh();
    var a = new GameObject("A", typeof(BoxCollider));
    var b = new GameObject("B", typeof(BoxCollider));
    b.transform.position = new Vector3(0.5f, 0, 0);
    var checks = new GameObject("Checks");
    var overlap = checks.AddComponent<AssertionComponent>();
    overlap.Action = new ColliderComparer { go = a, thisPropertyPath = "BoxCollider.bounds", other = b, otherPropertyPath = "BoxCollider.bounds" };
    var same = checks.AddComponent<AssertionComponent>();
    same.Action = new BoolComparer { go = a, thisPropertyPath = "activeSelf", other = b, otherPropertyPath = "activeSelf" };

    Assertions.CheckAssertions();
    Assert.Equal(0, overlap.checksPerformed);

    Engine.debugBuild = true;
    Assertions.CheckAssertions();
    Assert.Equal((1, false, 1, false), (overlap.checksPerformed, overlap.hasFailed, same.checksPerformed, same.hasFailed));

    b.transform.position = new Vector3(5, 0, 0);
    b.SetActive(false);
    Assertions.CheckAssertions();
    Assert.Equal((2, true, 2, true), (overlap.checksPerformed, overlap.hasFailed, same.checksPerformed, same.hasFailed));
    Assert.Contains(Engine.log, l => l.StartsWith("Exception: Exception: ColliderComparer assertion failed"));
    Assert.Contains(Engine.log, l => l.StartsWith("Exception: Exception: BoolComparer assertion failed"));

    var apart = checks.AddComponent<AssertionComponent>();
    apart.Action = new ColliderComparer { go = a, thisPropertyPath = "BoxCollider.bounds", other = b,
      otherPropertyPath = "BoxCollider.bounds", compareType = ColliderComparer.CompareType.DoesNotIntersect };
    Assertions.CheckAssertions(apart);
    Assert.False(apart.hasFailed);
  }
}

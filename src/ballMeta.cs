using UnityEngine;

/// <summary>
/// The player ball's visible parts: the animated ball model and its trail. The trail is a mesh
/// stretched along z (as in MenuAnimations); fading scales it to or from zero over the given
/// seconds, 0 being at once.
/// </summary>
public class ballMeta : MonoBehaviour {
    public GameObject actualBall;
    public GameObject trail;
    private float trailLength;
    private float trailTarget;
    private float trailSpeed;

    void Awake() {
        trailLength = trail.transform.localScale.z;
        // The trail shows only once the ball rolls.
        fadeOutTrail(0);
    }

    public void startRolling() {
        actualBall.animation.Play("roll");
        fadeInTrail(0.5f);
    }

    public void fadeOutTrail(float seconds) { fadeTrail(0, seconds); }

    public void fadeInTrail(float seconds) { fadeTrail(trailLength, seconds); }

    private void fadeTrail(float target, float seconds) {
        trailTarget = target;
        if (seconds > 0) trailSpeed = trailLength / seconds;
        else setTrailLength(target);
    }

    private void setTrailLength(float length) {
        var scale = trail.transform.localScale;
        trail.transform.localScale = new Vector3(scale.x, scale.y, length);
        trail.renderer.enabled = length > 0;
    }

    void Update() {
        var length = trail.transform.localScale.z;
        if (length != trailTarget)
            setTrailLength(Mathf.MoveTowards(length, trailTarget, trailSpeed * Time.deltaTime));
    }
}

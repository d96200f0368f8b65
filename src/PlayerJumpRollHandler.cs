/*
 * Runs the boost jump as a coroutine. It marks the ball busy, then pins it to a camera-relative
 * pose with zero spin on every frame while boostJump plays. When the animation ends, it restores
 * the saved angular velocity, clears busy and returns to roll. Start must run before animate,
 * because orbot is fetched there.
 */
using System.Collections;
using UnityEngine;
using Orbot;

/**
 * Add to main player object that shows a jump roll animation when boosting.
 */
[RequireComponent(typeof(InGameHandling))]
public class PlayerJumpRollHandler : MonoBehaviour {
    private InGameHandling orbot;

    void Start() {
        orbot = GetComponent<InGameHandling>();
    }

    public void animate(GameObject collectable) {
        StartCoroutine(animateCoroutine(collectable));
    }

    private IEnumerator animateCoroutine(GameObject collectable) {
        Vector3 savedAngularVelocity = gameObject.rigidbody.angularVelocity;

        setAnimationProperties();
        orbot.setBusy(true);
        var ball = orbot._ballMeta.actualBall;
        ball.animation.Play("boostJump");
        while (ball.animation.isPlaying) {
            setAnimationProperties();
            yield return null;
        }
        // setBusy(false) also clears the fell flag.
        gameObject.rigidbody.angularVelocity = savedAngularVelocity;
        orbot.setBusy(false);
        ball.animation.Play("roll");
    }

    private void setAnimationProperties() {
        transform.rotation = orbot.camera.transform.localRotation;
        transform.Rotate(new Vector3(50, 180, 0));
        rigidbody.angularVelocity = new Vector3(0, 0, 0);
    }
}

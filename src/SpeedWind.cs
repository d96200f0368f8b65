/*
 * Drives a particle effect's alpha from the player's speed. On the LevelRun screen it reads the
 * player handler's rigidbody and restarts stopped particles. On other screens it drops the cached
 * body, and it hides and stops the particles unless the screen is an InGameScreen. Squared
 * thresholds are computed once in Start.
 */
using UnityEngine;
using Menu;
using Menu.Screens;
using InGameScreen = Menu.InGameScreen;
using Orbot;
using com.beltelor.TLPLib.Extensions;

[RequireComponent(typeof(ParticleSystem))]
class SpeedWind : MonoBehaviour {
    [SerializeField]
    private float zeroOpacitySpeed;
    [SerializeField]
    private float fullOpacitySpeed;

    // start() fields
    private float zeroOpacitySpeedSqr;
    private float fullOpacitySpeedSqr;
    private float topSubtractedSpeedSqr;
    private ParticleSystem ps;
    private new Rigidbody rigidbody;

    public InGameHandling orbot { get; set; }

    void Start() {
        ps = GetComponent<ParticleSystem>();

        zeroOpacitySpeedSqr = zeroOpacitySpeed * zeroOpacitySpeed;
        fullOpacitySpeedSqr = fullOpacitySpeed * fullOpacitySpeed;
        topSubtractedSpeedSqr = fullOpacitySpeedSqr - zeroOpacitySpeedSqr;
    }

    void Update() {
        float speed = 0f;
        if (MenuBehaviour.menu.screen is LevelRun) {
            if (rigidbody == null) rigidbody = orbot.rigidbody;
            speed = rigidbody.velocity.sqrMagnitude - zeroOpacitySpeedSqr;
            if (ps.isStopped) {
                ps.renderer.enabled = true;
                ps.Play();
            }
        }
        else {
            rigidbody = null;
            if (!(MenuBehaviour.menu.screen is InGameScreen) && ps.isPlaying) {
                ps.renderer.enabled = false;
                ps.Stop();
            }
        }

        // Alpha is clamped to 0..1. With zero 10 and full 20, speed 15 gives (225 − 100) / (400 −
        // 100) ≈ 0.42. Off LevelRun, speed stays 0, so that setup gives alpha 0.
        float normalizedSpeed = Mathf.Max(0, Mathf.Min(1, speed / topSubtractedSpeedSqr));
        ps.startColor = ps.startColor.withAlpha(normalizedSpeed);
    }
}

/*
 * Trigger zone that turns the player ball into a running robot, optionally only while the ball
 * moves toward negative z. On entry it sets the run animation speed from ball speed, plays toRobot
 * and marks the handler running and busy. While inside, Update pins the heading to 180 + yRot
 * around y every frame, clears spin and replays run whenever nothing is playing. Leaving the
 * trigger or dropping below speed 5 calls goBall. After that, a single roll animation plays once
 * the robot is idle and no longer busy.
 */
using UnityEngine;

public class RunZone : MonoBehaviour
{
    private const float	initialSpeed = 13;		

    private bool inside = false;
    private bool activated = true;
    private GameObject ball;
    private bool rollPending = false;
    public bool conditionVelZNegative = false;

    Orbot.InGameHandling orbot;

    public float yRot = 0;

    private void OnTriggerEnter(Collider other) {
        if (other.gameObject.CompareTag(GeneralInfo.TAG_PLAYER))
        {
            if ((conditionVelZNegative && other.gameObject.rigidbody.velocity.z < 0) || !conditionVelZNegative)
            {
                // activated is cleared on the first accepted entry and never set back, so each
                // zone converts the ball at most once.
                if (inside == false && activated)
                {
                    activated = false;
                    rollPending = true;
                    ball = other.gameObject;
                    orbot = other.gameObject.GetComponent<Orbot.InGameHandling>();
                    GameObject _robot = orbot._ballMeta.actualBall;
                    
                    // Run speed scales with ball speed relative to initialSpeed: at 13 units/s it
                    // is 1.1, and at 6.5 it is 0.55.
                    _robot.animation["run"].speed = 1.1f * ball.rigidbody.velocity.magnitude / initialSpeed; 
                    inside = true;

                    orbot.setRunning(true);

                    _robot.animation.Play("toRobot");
                    // The rotation is reset, and the following Rotate then sets the heading to
                    // 180 + yRot around y.
                    other.gameObject.transform.rotation = Quaternion.identity;
                    other.gameObject.transform.Rotate(new Vector3(0, 180 + yRot, 0));
                    other.gameObject.rigidbody.angularVelocity *= 0;
                    orbot.setBusy(true);
                }
            }
        }
    }

    void goBall()
    {
        inside = false;
        orbot.setRunning(false);
        orbot._ballMeta.actualBall.animation.Play("toBall");
        orbot.setBusy(false);
    }

    private void OnTriggerExit(Collider other)
    {
        if (other.gameObject.CompareTag(GeneralInfo.TAG_PLAYER) && inside)
        {
            goBall();
        }
    }

    void Update()
    {
        // orbot is only assigned on the first accepted entry, so nothing here runs before then.
        if (!orbot)
            return;

        GameObject _robot = orbot._ballMeta.actualBall;

        if (_robot == null)
            return;
        if (inside)
        {
            if(!_robot.animation.isPlaying)
            {
                _robot.animation.Play("run");
            }
        }

        if (inside)
        {

            _robot.animation["run"].speed = 1.1f * ball.rigidbody.velocity.magnitude / initialSpeed;

            ball.transform.rotation = Quaternion.identity;
            ball.transform.Rotate(new Vector3(0, 180 + yRot, 0));
            ball.rigidbody.angularVelocity *= 0;

            if (ball.rigidbody.velocity.magnitude < 5)
            {
                goBall();
            }
        }
        else if(!_robot.animation.isPlaying && rollPending && !orbot.isBusy())
        {
            rollPending = false;
            _robot.animation.Play("roll");
        }
    }

}

/*
 * Drives one menu robot through a repeating cycle: it rolls forward as a spinning ball with a
 * flickering trail, unfolds into a robot, runs back, then folds into a ball again. Update advances
 * the state in currentState only while robotNr matches GeneralInfo.activeRobot. The state checks
 * are separate ifs, so a state entered in one block is also processed later in the same frame.
 */
using UnityEngine;

public class MenuAnimations : MonoBehaviour {
	public int robotNr;
	public GameObject trailObj;
	public GameObject objToScale;
	public GameObject parentObject;
	private float originTrailScale;
	private const int ROLLING = 0;
	private const int RUNNING = 1;
	private const int TO_BALL = 2;
	private const int TO_ROBOT = 3;
	
	private int currentState= ROLLING;
	private float timeToRun=0;
	private float timeToRoll=0.32f;
	
	// Use this for initialization
	void Start () {
	
		animation["run"].speed = 0.9f;
		animation.Play("roll");
		// Kept so that rolling can regrow the trail after the robot form shrinks it to 0.001.
		originTrailScale = objToScale.transform.localScale.z; 
	}
	
	// Update is called once per frame
	void Update () {
		//disable if not currently shown
		if(robotNr != GeneralInfo.activeRobot) return;
		//roll for some time
		if(currentState == ROLLING){
			if(timeToRoll <= 0){
				currentState = TO_ROBOT;
				animation.CrossFade("toRobot");
				timeToRun = 3;
			}else{
				if(!trailObj.renderer.enabled)
					trailObj.renderer.enabled = true;
				// Grows the trail by at most 0.3 per frame back to its original depth, then
				// jitters it up to 0.3 beyond that.
				if(objToScale.transform.localScale.z < originTrailScale)
					objToScale.transform.localScale += new Vector3(0,0,Mathf.Min(originTrailScale - objToScale.transform.localScale.z,0.30f));
				else
					objToScale.transform.localScale = new Vector3(objToScale.transform.localScale.x,
					                                              objToScale.transform.localScale.y,
					                                              originTrailScale + Random.Range(0f,0.3f));
				transform.Rotate(new Vector3(Time.deltaTime*1200f,0,0));
				timeToRoll -= Time.deltaTime;
				// Moving forward at 3 for 1.5 seconds gives 4.5 units, which matches 3 seconds of
				// running back at 1.5.
				parentObject.transform.position += new Vector3(0,0,Time.deltaTime*3);
			}
		}
		//don't overwrite the rotation values
		if(currentState == TO_ROBOT){
			// Reset every frame so the rolling spin doesn't tilt the unfolding robot.
			transform.rotation = Quaternion.identity;
			if(objToScale.transform.localScale.z > 0.001f)
				objToScale.transform.localScale -= new Vector3(0,0, Mathf.Min(objToScale.transform.localScale.z-0.001f,0.3f));
			if(!animation.isPlaying){
				transform.rotation = Quaternion.identity;
				animation.Play("run");
				currentState = RUNNING;
				trailObj.renderer.enabled = false;
			}
		}
		//run for some time
		if(currentState == RUNNING){
			timeToRun -= Time.deltaTime;
			parentObject.transform.position -= new Vector3(0,0,Time.deltaTime*1.5f);
			if(timeToRun <= 0){
				animation.CrossFade("toBall");
				currentState = TO_BALL;
				timeToRoll = 1.5f;
			}
		}
		//when stand move to end, start roll-state
		if(currentState == TO_BALL && !animation.isPlaying){
			currentState = ROLLING;
			animation.Play("roll");
			trailObj.renderer.enabled = true;
		}
	}
}

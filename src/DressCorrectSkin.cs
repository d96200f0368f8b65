/*
 * Keeps one robot model's ball material matched to the globally active robot and its chosen skin.
 * The renderer shows only while robotNr equals the active robot, and the material is reloaded from
 * Resources whenever the active robot or skin differs from the cached pair.
 */
using UnityEngine;
using Data;

public class DressCorrectSkin : MonoBehaviour {

	int selMat;
	int selRobot;
	public int robotNr;

	void Start () {
		// Caches the loaded selection so that Update reloads only after a change.
		selMat = GeneralInfo.activeBall[GeneralInfo.activeRobot];
		selRobot = GeneralInfo.activeRobot;
		renderer.material = Resources.Load ("BallMats/robotNr" + selRobot + "SciFi" + selMat) as Material;
	}
	
	// Update is called once per frame
	void Update () {
		//jei reikia aktyvuot
		if (robotNr == GeneralInfo.activeRobot && !renderer.enabled) 
			renderer.enabled=true;
		//jei reikia deaktyvuot
		else if (robotNr != GeneralInfo.activeRobot && renderer.enabled) 
			renderer.enabled=false;
		// jei reikia perdazyt
		
		if (renderer.enabled) {
			// Only a visible model reloads; a hidden one catches up once it becomes active.
			if (selMat != GeneralInfo.activeBall [GeneralInfo.activeRobot] || selRobot != GeneralInfo.activeRobot) {
				selMat = GeneralInfo.activeBall [GeneralInfo.activeRobot];
				selRobot = GeneralInfo.activeRobot;
				renderer.material = Resources.Load ("BallMats/robotNr" + GeneralInfo.activeRobot + "SciFi" + selMat) as Material;
				}
		}


	}
}

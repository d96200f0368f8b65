/*
 * Empty component; Start and Update do nothing.
 */
using UnityEngine;

public class CreateLevelObjectives : MonoBehaviour {
	
	void Start () {
		
	}
	
	void Update () {
	
	}
}

using UnityEngine;
using System.Timers;

public class ClearMemory : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Wipes all saved PlayerPrefs whenever this component starts.
		PlayerPrefs.DeleteAll();	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}

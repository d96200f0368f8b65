/*
 * When a player-tagged collider enters, shows this numbered tutorial on the LevelRun screen if it
 * is not yet passed, records it as passed and destroys the trigger.
 */
using UnityEngine;

public class ShowTutorialOnCollide : MonoBehaviour {

    public int tutorNumber;

	// Use this for initialization
	void Start () {
	}

    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag(GeneralInfo.TAG_PLAYER) && !GeneralInfo.tutIsPassed(tutorNumber))
        {
            ((Menu.Screens.LevelRun) Menu.MenuBehaviour.menu.screen).showTutorial(tutorNumber);
            GeneralInfo.passTutor(tutorNumber);

            Destroy(gameObject);
        }
    }


    // Update is called once per frame
	void Update () {
	}
}

/*
 * Pickup base: when a player-tagged collider enters the trigger, the subclass's uponCollection
 * runs, a copy of objToDrop is spawned and nudged upward, and the coin is removed. With sound off
 * it is destroyed at once. With sound on, onAudioPlay strips its renderers and colliders so it
 * vanishes and cannot trigger again, and a coroutine destroys it after the clip's length.
 */
using UnityEngine;
using System.Collections;

public abstract class CoinBase : MonoBehaviour {
	public GameObject objToDrop = null;

	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag(GeneralInfo.TAG_PLAYER))
		{
            uponCollection();
		    dropObject(other);
		    if (GeneralInfo.soundOn) playSoundAndDestroy();
		    else Destroy(gameObject);
		}
	}

    protected abstract void uponCollection();

    private void dropObject(Collider collider)
    {
        Quaternion q = Quaternion.identity;
        q.SetLookRotation(Camera.main.transform.position - collider.transform.position);
        GameObject obj = Instantiate(objToDrop, transform.position + collider.rigidbody.velocity / 7, q) as GameObject;
        // Upward force grows with player speed and is capped at 2: speed 2 gives 2·min(1, 0.5) =
        // 1, and any speed of 4 or more gives 2.
        Vector3 dropForce = new Vector3(0, 2 * Mathf.Min(1, collider.rigidbody.velocity.magnitude / 4), 0);
        obj.rigidbody.AddForce(dropForce);
    }

    private void playSoundAndDestroy()
    {
        onAudioPlay();
        audio.Play();
        StartCoroutine(destroyAfterAudio());
    }

    protected virtual void onAudioPlay()
    {
        Destroy(renderer);
        foreach (var rend in gameObject.GetComponentsInChildren<Renderer>())
        {
            Destroy(rend);
        }
        Destroy(collider);
        foreach (var col in gameObject.GetComponentsInChildren<Collider>())
        {
            Destroy(col);
        }
    }

    private IEnumerator destroyAfterAudio()
    {
        yield return new WaitForSeconds(audio.clip.length);
        Destroy(gameObject);
    }
}

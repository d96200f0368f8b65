using System;
using Object = UnityEngine.Object;

using UnityEngine;

public class ScaleAround : MonoBehaviour
{
	// Use this for initialization

	private float scaleX;
	
	/// <summary>
	/// The base x scale is captured once, so the jitter does not build up over frames.
	/// </summary>
	void Start () {
		scaleX = transform.localScale.x;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only x jitters, by an amount in [0, 0.03) above its base each frame.
		this.gameObject.transform.localScale = new Vector3(scaleX + UnityEngine.Random.value * 0.03f, transform.localScale.y, transform.localScale.z);
	}
}

/*
 * MonoBehaviour carrying a single public GameObject reference, rendererGameObject, and no
 * behaviour.
 */
using UnityEngine;

public class robotRenderer : MonoBehaviour {

	public GameObject rendererGameObject;
}

using UnityEngine;

public class ScaleDownIfRendered : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // The object shrinks only while it is visible. Each frame scales it by 0.975 until x is
        // under 0.3, then it is destroyed. Starting from 1 this takes about 48 frames.
        if (renderer.isVisible)
        {
            var tr = gameObject.transform;
            Vector3 sc = tr.localScale;
            if( sc.x < 0.3f )
            {
                Destroy( gameObject );
            }
            else
            {
                sc *= 0.975f; 
                tr.localScale = sc;
            }
        }
	}
}

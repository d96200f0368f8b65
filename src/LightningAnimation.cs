/*
 * Every delay seconds, steps the mesh to the next UV offset, copying the first 12 starting UVs and
 * shifting the x of vertices 8 to 11.
 */
using UnityEngine;

public class LightningAnimation : MonoBehaviour {
	Mesh mesh;
	float[] uvOffsets = new[] {0.0f, 0.41308594f, 0.5566406f, 0.6958008f, 0.84814453f};
	public float delay = 0.1f;

	void Start () {
		mesh = GetComponent<MeshFilter>().mesh;
		if (startUV == null) startUV = mesh.uv;
	}

	/// <summary>
	/// Shared by all instances and filled once, from the first mesh to start.
	/// </summary>
	static Vector2[] startUV;
	float lastUpdate;
	int frame;

	void Update () {
		if (Time.time - lastUpdate >= delay) {
			frame++;
			frame %= uvOffsets.Length;
			lastUpdate = Time.time;
			var copyUV = new Vector2[startUV.Length];
			for(int i = 0; i < 12; i++) {
				copyUV[i] = startUV[i];
				if (i >= 8) copyUV[i].x += uvOffsets [frame];
			}
			mesh.uv = copyUV;
		}
	}
}

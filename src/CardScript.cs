/*
 * Shatters a card into physics-driven triangle shards when it is removed; `shakeCamera` separately
 * forwards a shake to the given orbot and plays this object's particle system. `removeCard` hides
 * the name label and starts `SplitMesh`, which turns every triangle of every child mesh except
 * "Glow" into its own short-lived rigidbody, hides the source renderers, then destroys the whole
 * card after a delay.
 */
using System.Collections;
using com.beltelor.TLPLib.Extensions;
using Orbot;
using UnityEngine;

public class CardScript : MonoBehaviour {
  public Renderer playerPhotoRenderer;
  public TextMesh playerName;

  public void shakeCamera(InGameHandling orbot) {
    orbot.shakeCamera();
    particleSystem.Play();
  }

  public void removeCard() {
    playerName.gameObject.SetActive(false);
    StartCoroutine(SplitMesh());
  }

  IEnumerator SplitMesh() {
    // Stops the Animator so it no longer drives the card's transforms while the shards are built.
    GetComponent<Animator>().enabled = false;
    MeshFilter[] meshFilters = GetComponentsInChildren<MeshFilter>();
    MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
    var meshes = meshFilters.map(o => o.mesh);

    // Vertex, normal and uv arrays are read once per mesh so the triangle loop indexes plain
    // arrays rather than querying the mesh for each corner.
    var meshVertices = meshes.map(o => o.vertices);
    var meshNormals = meshes.map(o => o.normals);
    var meshUvs = meshes.map(o => o.uv);

    for (int i = 0; i < meshes.Length; i++) {
      var mesh = meshes[i];
      if (meshFilters[i].gameObject.name == "Glow") {
        Destroy(meshFilters[i].gameObject);
        continue;
      }
      for (int s = 0; s < mesh.subMeshCount; s++) {
        int[] triangles = mesh.GetTriangles(s);
        for (int t = 0; t < triangles.Length; t += 3) {
          var vertices = new Vector3[3];
          var normals = new Vector3[3];
          var uvs = new Vector2[3];
          for (int n = 0; n < 3; n++) {
            int idx = triangles[t + n];
            vertices[n] = meshVertices[i][idx];
            uvs[n] = meshUvs[i][idx];
            normals[n] = meshNormals[i][idx];
          }
          // Index list 0,1,2 then 2,1,0 gives the shard both windings, so it renders from either
          // side as it tumbles.
          var triMesh = new Mesh() {
            vertices = vertices,
            normals = normals,
            uv = uvs,
            triangles = new[] { 0, 1, 2, 2, 1, 0 }
          };
          var piece = new GameObject("Triangle " + (t / 3));
          piece.transform.parent = transform;
          // Copying the source child's local transform places each shard where its triangle sat in
          // the card.
          piece.transform.localPosition = meshFilters[i].transform.localPosition;
          piece.transform.localRotation = meshFilters[i].transform.localRotation;
          piece.transform.localScale = meshFilters[i].transform.localScale;
          // Submesh index s selects the matching material, so each shard keeps its original look.
          piece.AddComponent<MeshRenderer>().material = meshRenderers[i].materials[s];
          piece.AddComponent<MeshFilter>().mesh = triMesh;
          piece.AddComponent<BoxCollider>();
          // The explosion centre is the card position nudged between -0.3 and -0.2 on x and up to
          // 0.2 on y and z, so shards always fly slightly toward positive x; force 120, radius 30.
          piece.AddComponent<Rigidbody>().AddExplosionForce(120, transform.position + new Vector3(
            Random.Range(-0.2f, -0.3f), Random.Range(-0.2f, 0.2f), Random.Range(-0.2f, 0.2f)), 30);
          piece.layer = 9;
          // Each shard lives between 5 and 10 seconds.
          Destroy(piece, 5 + Random.Range(0.0f, 5.0f));
        }
      }
      meshRenderers[i].enabled = false;
    }
    // Shards are children of the card, so destroying it here also removes any still alive.
    yield return new WaitForSeconds(9.8f);
    Destroy(gameObject);
  }
}

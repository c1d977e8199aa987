/*
 * Snapshots the vertex positions of obj's mesh into a private array so LoadDebris can write them
 * back later, recomputing bounds and normals so the restored shape renders and lights correctly.
 */
using UnityEngine;

public class DebrisManager : MonoBehaviour {
    public Transform obj;
    private Vector3[] vertices;
    public void SaveDebris() {
        int count= obj.GetComponent<MeshFilter>().mesh.vertexCount;
        vertices = new Vector3[count];
        for (int i = 0; i < count; i++) {
            vertices[i] = (obj.GetComponent<MeshFilter>().mesh.vertices[i]);
        }
    }
    public void LoadDebris() {
        obj.GetComponent<MeshFilter>().mesh.vertices = vertices;
        obj.GetComponent<MeshFilter>().mesh.RecalculateBounds();
        obj.GetComponent<MeshFilter>().mesh.RecalculateNormals();
    }
}

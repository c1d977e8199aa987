/*
 * Each frame turns the mesh's first vertex normal into world space and sets dopping when its dot
 * with world up is between −0.25 and 0.97, that is, the surface is tilted off horizontal but not
 * facing mostly down.
 */
using UnityEngine;

public class CheckNormal : MonoBehaviour {
	public Vector3 normal; 
	public float dot;
	public bool dopping =false;

	// Update is called once per frame
	void Update () {
		MeshFilter filter = GetComponent<MeshFilter>();
		dopping = false;
		if (filter && filter.mesh.normals.Length>0)
		{
			normal = transform.TransformDirection (filter.mesh.normals[0]);
			float dot = Vector3.Dot(normal, Vector3.up);
			
			if(dot < 0.97 && dot > -0.25){
				dopping =true;
			} else {
				dopping =false;
			}
		}
	}
}

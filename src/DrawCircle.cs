/*
 * Builds a flat circle mesh as a triangle fan on this object's MeshFilter at start, using 15
 * segments.
 */
using System.Collections.Generic;
using UnityEngine;

public class DrawCircle : MonoBehaviour {


	void Start () {
		MakeCircle(15);
	}
	
	void Update () {
		
	}
	/// <summary>
	/// Rim points are the top point rotated by 360/n degrees about Z; n=15 gives 24° steps, 17
	/// vertices (the last repeats the first rim point) and 15 triangles.
	/// </summary>
	public void MakeCircle(int numOfPoints){
        float radius = 0.5f;
		float angle = 360.0f / numOfPoints;
		List<Vector3> vertices = new List<Vector3> ();
		List<int> triangles = new List<int> ();
		Quaternion rot = Quaternion.Euler (0, 0, angle);
		vertices.Add (new Vector3 (0, 0, 0));
		vertices.Add (new Vector3 (0, radius, 0));
		vertices.Add (rot * vertices [1]);
		triangles.Add (0);
		triangles.Add (1);
		triangles.Add (2);
		for(int i = 0; i < numOfPoints - 1; i++){
			triangles.Add (0);
			triangles.Add (vertices.Count - 1);
			triangles.Add (vertices.Count);
			vertices.Add (rot * vertices [vertices.Count - 1]);
		}
		Mesh mesh = new Mesh ();
		// Every vertex moves by minus the radius on X and Y, so the centre lands at (−0.5, −0.5).
		for (int i = 0; i < vertices.Count; i++) {
			vertices [i] -= new Vector3 (radius, radius, 0);
		}
		mesh.vertices = vertices.ToArray ();
		mesh.triangles = triangles.ToArray ();
		GetComponent<MeshFilter> ().mesh = mesh;
	}
}

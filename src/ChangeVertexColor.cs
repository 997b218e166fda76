using UnityEngine;

/// <summary>
/// Awake also runs in the editor, so the mesh filter is cached there too.
/// </summary>
[ExecuteInEditMode]
public class ChangeVertexColor : MonoBehaviour {

	MeshFilter meshFilter;

	public Color color;
	// Use this for initialization
	void Awake () {
		meshFilter = GetComponent<MeshFilter>();
	}
	
	// Update is called once per frame
	void Update () {
	}
}

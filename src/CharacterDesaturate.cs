using UnityEngine;

public class CharacterDesaturate : MonoBehaviour {


    // Use this for initialization
    void Start ()
    {


        // The mesh property hands back this renderer's own mesh copy, so writing colours does not
        // change the shared asset.
        Mesh mesh = GetComponent<MeshFilter>().mesh;
        Vector3[] vertices = mesh.vertices;

        // create new colors array where the colors will be created.
        Color[] colors = new Color[vertices.Length];

        for (int i = 0; i < vertices.Length;)
        {
            colors[i] = Color.Lerp(Color.black, Color.black, vertices[i].y);
            i++;
            Debug.Log(i);
        }
           

        // assign the array of colors to the Mesh.
        mesh.colors = colors;
    }

    /// <summary>
    /// Rebuilds the vertex colours every frame, blending red to green by each vertex's local height
    /// clamped to 0 to 1.
    /// </summary>
    private void LateUpdate()
    {
        {
            Mesh mesh = GetComponent<MeshFilter>().mesh;
            Vector3[] vertices = mesh.vertices;

            // create new colors array where the colors will be created.
            Color[] colors = new Color[vertices.Length];

            for (int i = 0; i < vertices.Length; i++)
                colors[i] = Color.Lerp(Color.red, Color.green, vertices[i].y);

            // assign the array of colors to the Mesh.
            mesh.colors = colors;
        }
    }
}

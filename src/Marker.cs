/*
 * Frames a text mesh with two side lines and raises OnAvailable with itself once no camera renders
 * it.
 */
using UnityEngine;
using UnityEngine.Events;

public class Marker : MonoBehaviour
{
    public Vector3 leftOffset = new Vector3(4f,0,0);
    public TextMesh textField;
    public Transform leftLine;
    public Transform rightLine;
    [HideInInspector]
    public Transform trans;

    [Header("Events")]
    public MarkerEvent OnAvailable;

    void Awake()
    {
        var bound = textField.GetComponent<MeshRenderer>().bounds;

        // Extents.x is half the text width; the default offset with an extent of 2 gives x = 6 and
        // x = -6.
        rightLine.localPosition = leftOffset + (Vector3.right * bound.extents.x);
        leftLine.localPosition = Vector3.Scale(Vector3.left, leftOffset) + (Vector3.left * bound.extents.x);
       
        trans = transform;
    }

    void OnBecameInvisible()
    {
        if (OnAvailable != null)
            OnAvailable.Invoke(this);
    }
}

/*
 * TextMeshPro version of Marker: side lines are placed around the text on Awake and whenever
 * UpdateMarker is called, OnAvailable fires when no camera renders it, and OnCollision fires when
 * a 2D trigger is entered.
 */
using UnityEngine;
using UnityEngine.Events;
using TMPro;
using SVGImporter;

public class MarkerPro : MonoBehaviour
{
    public Vector3 leftOffset = new Vector3(4f,0,0);
    public TextMeshPro textField;
    public Transform leftLine;
    public Transform rightLine;
    [HideInInspector]
    public Transform trans;

    [Header("Events")]
    public MarkerProEvent OnAvailable;
    public MarkerProEvent OnCollision;

    void Awake()
    {
        UpdateMarker();
        trans = transform;
    }
    
    /// <summary>
    /// Call after changing the text, since the line positions come from the current renderer
    /// bounds.
    /// </summary>
    public void UpdateMarker()
    {
        var bound = textField.GetComponent<MeshRenderer>().bounds;
        
        rightLine.localPosition = leftOffset + (Vector3.right * bound.extents.x);
        leftLine.localPosition = Vector3.Scale(Vector3.left, leftOffset) + (Vector3.left * bound.extents.x);
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (OnCollision != null)
            OnCollision.Invoke(this);
    }

    void OnBecameInvisible()
    {
        if (OnAvailable != null)
            OnAvailable.Invoke(this);
    }
}

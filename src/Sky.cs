/*
 * Moves the sky at ratio times the camera's height for parallax, and stops once the camera leads
 * it by over 28.5 units.
 */
using UnityEngine;
using UnityEngine.UI;

public class Sky : MonoBehaviour
{
    private Transform camTransform;
    private Transform skyTransform;
    public float ratio;
    public float distance;

    private Vector3 startPosition;

    private void Start()
    {
        camTransform = Camera.main.transform;
        skyTransform = transform;
    }

    public void Reset()
    {
        distance = 0f;
        enabled = true;
    }

    private void Update()
    {
        if (distance > 28.5f)
        {
            enabled = false;
        }
        skyTransform.position = Vector3.up * (camTransform.position.y * ratio);
        // Equals camera y times (1 - ratio); with ratio 0.5, updating stops after the camera
        // passes y 57.
        distance = camTransform.position.y - skyTransform.position.y;
    }
}

/*
 * Every frame, in edit mode too, snaps the local rotation to 90 degrees about z whenever the z
 * Euler angle reads above 90.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LockAngles : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

#region Update and LateUpdate Methods

    void LateUpdate()
    {
        if (transform.localEulerAngles.z > 90)
        {
            transform.localEulerAngles = Vector3.forward * 90f;
        }
    }

#endregion
}

/*
 * Each frame, moves the object sideways from its starting local position by the gyroscope
 * gravity's x component times offsetRato.
 */
using UnityEngine;

public class AccelerationOffset : MonoBehaviour {

    private Vector3 startPosition;
    public float offsetRato = 1;

    void Start()
    {
        startPosition = transform.localPosition;
        Input.gyro.enabled = true;
    }
    void LateUpdate()
    {
        transform.localPosition = startPosition + Vector3.left * offsetRato * Input.gyro.gravity.x;

        var tiltZ = Mathf.Atan2(Input.gyro.gravity.y, Input.gyro.gravity.z);
        Debug.Log(tiltZ);
    }
}

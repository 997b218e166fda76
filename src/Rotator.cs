/*
 * Sets the Z rotation to startAngle plus speed degrees per elapsed second, even in edit mode.
 */
using UnityEngine;
[ExecuteInEditMode]
public class Rotator : MonoBehaviour {

    public float startAngle;
    public float speed = 10;

    void Start () {
        
    }
	
	void Update () {
        transform.eulerAngles = Vector3.forward * (Time.time * speed + startAngle);
	}
}

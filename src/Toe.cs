/*
 * Resets world rotation to identity while the leg's quaternion z is within ±0.2.
 */
using UnityEngine;

public class Toe : MonoBehaviour
{
	public Transform leg;
	public bool left;
	
	void FixedUpdate () {

		if(Mathf.Abs(leg.rotation.z) < 0.2f)
			transform.rotation = Quaternion.identity;

	}
}

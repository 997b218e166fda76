using UnityEngine;

public class BlackHole : MonoBehaviour {

	// Height above the camera at which the hole appears.
	public float offsetY = 10f;

	public void Activate ()
	{
		Vector3 position = transform.position;
		transform.position = new Vector3 (position.x, Camera.main.transform.position.y + offsetY, position.z);
		gameObject.SetActive (true);
	}

	public void Deactivate ()
	{
		gameObject.SetActive (false);
	}
}

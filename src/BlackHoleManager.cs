/*
 * Once a second, while the game is unpaused, shows or hides the black hole according to camera
 * height. It shows it when the camera passes lastBlackHole and hides it after blackHoleDistance
 * more, then moves the next trigger up.
 */
using UnityEngine;

public class BlackHoleManager : MonoBehaviour {

	private Transform mainCamTransform;
	private bool activated;
	public BlackHole blackHole;
	private float lastBlackHole;
	public GameParameters gameParams;
	public float blackHoleStart;
	public float blackHoleInterval;
	public float blackHoleDistance;

	void Awake ()
	{
		lastBlackHole = blackHoleStart;
		mainCamTransform = Camera.main.transform;
		InvokeRepeating ("StartCheck", 0f, 1f);
		Reset (true);
	}

	void OnDestroy ()
	{
		CancelInvoke ();
	}

	public void Reset (bool value)
	{
		blackHole.gameObject.SetActive (false);
		activated = false;
		if (value) {
			// With true, the first trigger is two intervals past blackHoleStart: start 100 and
			// interval 50 give 200.
			lastBlackHole = blackHoleStart + blackHoleInterval * 2;
		}
	}

	void StartCheck ()
	{
		if (gameParams.isPaused) {
			return;
		}
		if (!activated) {
			if (mainCamTransform.position.y > lastBlackHole) {
				blackHole.Activate ();
				activated = true;
			}
		} else {
			if (mainCamTransform.position.y > (lastBlackHole + blackHoleDistance)) {
				// Trigger 200, distance 30 and interval 50: hides above 230, and the next trigger
				// is 280.
				lastBlackHole = lastBlackHole + blackHoleDistance + blackHoleInterval;
				activated = false;
				blackHole.Deactivate ();
			}
		}
	}
}

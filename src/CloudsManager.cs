using UnityEngine;

public class CloudsManager : MonoBehaviour {

	public delegate void RainAction (CloudsManager manager);

	public static event RainAction OnRainEnded;

	public GameObject rain;
	public GameParameters gameParams;
	public float rainStart;
	public float rainInterval;
	public float rainDistance;
	public int rainCount;
	private Transform mainCamTransform;
	private bool raining;
	private float lastRain;

	void Awake ()
	{
		mainCamTransform = Camera.main.transform;
		InvokeRepeating ("StartCheck", 0f, 1f);
		Reset ();
	}

	void OnDestroy ()
	{
		CancelInvoke ();
	}

	public void Reset ()
	{
		rainCount = 0;
		raining = false;
		lastRain = rainStart;
		rain.SetActive (false);
	}

	/// <summary>
	/// A rain starts when the camera rises past lastRain and ends rainDistance higher, where it
	/// counts and is announced; the next starts one interval later.
	/// </summary>
	void StartCheck ()
	{
		if (gameParams.isPaused) {
			return;
		}
		if (!raining) {
			if (mainCamTransform.position.y > lastRain) {
				rain.SetActive (true);
				raining = true;
			}
		} else {
			if (mainCamTransform.position.y > (lastRain + rainDistance)) {
				lastRain = lastRain + rainDistance + rainInterval;
				raining = false;
				rain.SetActive (false);
				rainCount++;
				if (OnRainEnded != null) {
					OnRainEnded (this);
				}
			}
		}
	}
}

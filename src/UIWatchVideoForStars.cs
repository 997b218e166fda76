/*
 * Gives a fixed star reward for watching a rewarded ad, then locks the button for thirty minutes.
 * The unlock moment is kept in GameSettings as a UTC file time. OnEnable compares it with the
 * current time and either shows the play graphic or starts a countdown that ticks once per second
 * and re-enables the button when it reaches zero.
 */
using UnityEngine;
using System;
using TMPro;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIWatchVideoForStars : MonoBehaviour {

	public GameParameters gameParams;
	public int numberOfReward;
	public GameObject playGraphics;
	public TextMeshProUGUI counterField;
	public UnityEvent OnResivedStars;
	Button button;
	long initialTime;
	void OnEnable()
	{
		Debug.Log (TimeIntervalBinaryFromBinary(GameSettings.lastRewardTime));
		if(button == null)
		{
			button = GetComponent<Button> ();
		}
		if (TimeIntervalBinaryFromBinary(GameSettings.lastRewardTime) == 0) {
			playGraphics.SetActive (true);
			counterField.gameObject.SetActive (false);
			button.interactable = true;
		} else {
			playGraphics.SetActive (false);
			counterField.gameObject.SetActive (true);
			button.interactable = false;
			CancelInvoke ();
			InvokeRepeating ("ShowTime",0,1);
			initialTime = GameSettings.lastRewardTime;
		}
	}
	void OnDisable()
	{
		CancelInvoke ();
	}
	// Use this for initialization
	void Start () {
	
	}

	public void WatchVideo()
	{
		HayZapObject.ShowRewardedAd((result)=>
		{
			if(result)
			{
				gameParams.numberOfStars += numberOfReward;
				if (OnResivedStars != null)
					OnResivedStars.Invoke ();
				
				gameParams.Save();
				// Stores the current time plus thirty minutes; calling OnEnable next switches the
				// panel to the countdown at once.
				GameSettings.lastRewardTime = DateTime.UtcNow.AddMinutes(30).ToFileTime();
				Debug.Log (GameSettings.lastRewardTime);
				OnEnable ();
			}
		});
	}

	void ShowTime()
	{
		DateTime time = TimeIntervalFromBinary (initialTime);
		counterField.text = string.Format ("{0:00}:{1:00}", time.Minute, time.Second);
		if (TimeIntervalBinaryFromBinary(initialTime) == 0) {
			playGraphics.SetActive (true);
			counterField.gameObject.SetActive (false);
			button.interactable = true;
			CancelInvoke ();
		}
	}

	long TimeIntervalBinaryFromBinary(long _initialTime)
	{
		// Clamped to zero, so any unlock time already passed counts as available.
		return (long)Mathf.Max (_initialTime - DateTime.UtcNow.ToFileTime(), 0);
	}

	/// <summary>
	/// File time and DateTime ticks are both 100-nanosecond units, so reading the remaining
	/// interval as a DateTime gives its minutes and seconds. With 90 seconds left, the counter
	/// shows 01:30.
	/// </summary>
	DateTime TimeIntervalFromBinary(long _initialTime)
	{
		return DateTime.FromBinary (TimeIntervalBinaryFromBinary (_initialTime));
	}
}

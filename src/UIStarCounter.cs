using UnityEngine;
using TMPro;

public class UIStarCounter : MonoBehaviour {
	public GameParameters gameParams;
	public TextMeshProUGUI starField;
	public AudioSource starAudio;

	private int loop;
	public int loopCount = 5;
	public float loopTime = 0.2f;
	public int[] loopStars;

	public void UpdateUI()
	{
		starField.text = string.Format("{0}", gameParams.numberOfStars);
	}

	// Every reward panel's coins come here. A counter not yet started (no slots) just shows the total.
	public void ResiveCoins(float coins)
	{
		int ammount = Mathf.RoundToInt (coins);
		gameParams.numberOfStars += ammount;
		gameParams.Save ();
		if (ParseController.Instance != null)
			ParseController.Instance.SaveStars ();
		if (loopStars != null && loopStars.Length > 0) UpdateStars (ammount); else UpdateUI ();
	}

	public void UpdateStars(int ammount)
	{
		loop = 0;
		// Integer division, the last slot shows the total. Example: 31 stars after a reward of 12
		// with five slots gives step 2, shown as 21, 23, 25, 27, 31.
		int step = ammount / loopStars.Length;
		for(int i = 0; i < loopStars.Length; i++)
		{
			loopStars[i] = gameParams.numberOfStars - ammount + (step)*(i + 1);
		}
		loopStars[loopStars.Length - 1] = gameParams.numberOfStars;
		InvokeRepeating ("AnimateUpdate", 0, loopTime);

	}

	void AnimateUpdate()
	{
		if(loop >= loopCount)
		{
			CancelInvoke ("AnimateUpdate");
			return;
		}


		starField.text = string.Format("{0}", loopStars [loop]);
		starAudio.Play ();
		loop++;

	}

	void Start() {
		// The slot count is fixed here from loopCount.
		loopStars = new int[loopCount];
	}

	// Update is called once per frame
	void Update () {

	}
}

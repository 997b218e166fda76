/*
 * Animates a jaw to recorded speech: every 20 seconds the Speak coroutine plays a random quote and
 * copies its samples, and Update lowers the jaw whenever the current sample is loud.
 */
using UnityEngine;
using System.Collections;

public class SpeachController : MonoBehaviour {

	public AudioSource speachSource;
	public AudioClip[] quotes;
	private int prevQuote;
	private Vector3 jawRestPosition;

	private float[] samples;



	void Start () {

		StartCoroutine(Speak());
		jawRestPosition = transform.localPosition;

	}

	void Update () {
		// Stays idle until the first quote is loaded, 20 seconds after start.
		if (samples == null) return;
		// The jaw drops 0.1 while the first channel's sample at the playback position exceeds 0.01,
		// otherwise it rests. The buffer interleaves the channels.
		float soundData = samples[speachSource.timeSamples * speachSource.clip.channels];

		if (soundData > 0.01){
            Vector3 jawPosition = new Vector3(jawRestPosition.x, jawRestPosition.y - 0.1f, jawRestPosition.z);
			transform.localPosition = jawPosition;
			
		} else {
			transform.localPosition = jawRestPosition;
		}
		
	}
		IEnumerator Speak()
	{
		
		while(Application.isPlaying)
		{
			yield return new WaitForSeconds(20);
			int rand = Random.Range(0, quotes.Length);

			// Rerolls to avoid repeating the last quote; as prevQuote starts at 0, the first pick
			// also skips index 0 when several quotes exist.
			while (rand == prevQuote && quotes.Length > 1) 
			{
				rand = Random.Range(0, quotes.Length);
			}
			
			speachSource.clip = quotes[rand];

			prevQuote = rand;
			samples = new float[speachSource.clip.samples * speachSource.clip.channels];
			speachSource.clip.GetData(samples, 0); 
			speachSource.Play();
			
		}
	}

}

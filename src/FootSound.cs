using System;
using UnityEngine;

/// <summary>
/// Holds the audio sources for the foot up and foot down sounds.
/// </summary>
[Serializable]
public class FootSound
{
	/// <summary>
	/// Public so Unity serializes it; null until assigned in the inspector.
	/// </summary>
	public AudioSource footUp;

	public AudioSource footDown;
}

// Stand-in for Unity's audio: sources, clips and the mixer hold values; a played clip counts as playing for its length of Time.time.
using System;
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		float[] data;
		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }
		public float length => frequency > 0 ? (float)samples / frequency : 0f;
		AudioClip() { }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
			=> new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };

		// Offsets count samples per channel; data is interleaved.
		public bool GetData(float[] buffer, int offsetSamples)
		{
			int from = offsetSamples * channels;
			Array.Copy(data, from, buffer, 0, Math.Max(0, Math.Min(buffer.Length, data.Length - from)));
			return true;
		}
		public bool SetData(float[] buffer, int offsetSamples)
		{
			int to = offsetSamples * channels;
			Array.Copy(buffer, 0, data, to, Math.Max(0, Math.Min(buffer.Length, data.Length - to)));
			return true;
		}
	}

	public class AudioSource : Behaviour
	{
		float startTime = float.NegativeInfinity;
		public AudioClip clip;
		public bool playOnAwake = true;
		public AudioMixerGroup outputAudioMixerGroup;
		public void Play() { startTime = Time.time; }
		public bool isPlaying => clip != null && Time.time - startTime < clip.length;
		// The playback position in samples; 0 when not playing.
		public int timeSamples => isPlaying ? Math.Min((int)((Time.time - startTime) * clip.frequency), clip.samples - 1) : 0;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object { }
	public class AudioMixerSnapshot : Object { }

	public class AudioMixer : Object
	{
		readonly Dictionary<string, float> parameters = new Dictionary<string, float>();
		// The last TransitionToSnapshots call, copied.
		public AudioMixerSnapshot[] snapshots;
		public float[] weights;
		public float transitionTime;

		// Any name counts as exposed once set; GetFloat of an unset name is false and 0.
		public bool SetFloat(string name, float value) { parameters[name] = value; return true; }
		public bool GetFloat(string name, out float value) => parameters.TryGetValue(name, out value);

		public void TransitionToSnapshots(AudioMixerSnapshot[] snapshots, float[] weights, float timeToReach)
		{
			this.snapshots = (AudioMixerSnapshot[])snapshots.Clone();
			this.weights = (float[])weights.Clone();
			transitionTime = timeToReach;
		}
	}
}

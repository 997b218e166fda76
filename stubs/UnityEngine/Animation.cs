// Stand-in for Unity's legacy Animation: clips are kept by name; a played clip counts as playing for its length of Time.time.
using System.Collections.Generic;

namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length { get; set; }
	}

	public class Animation : Behaviour
	{
		readonly Dictionary<string, AnimationClip> clips = new Dictionary<string, AnimationClip>();
		readonly Dictionary<string, float> started = new Dictionary<string, float>();

		public void AddClip(AnimationClip clip, string newName) => clips[newName] = clip;
		public AnimationClip GetClip(string name) => clips.TryGetValue(name, out var c) ? c : null;

		// Stops the other clips, as they share one layer.
		public bool Play(string animation)
		{
			if (!clips.ContainsKey(animation)) return false;
			started.Clear();
			started[animation] = Time.time;
			return true;
		}

		public void Rewind(string name) { if (IsPlaying(name)) started[name] = Time.time; }

		public bool IsPlaying(string name) => started.TryGetValue(name, out var t) && Time.time - t < clips[name].length;
	}
}

// Stand-in for the Spine runtime (Spine, Spine.Unity): skeletons keep their skin, animation states the current animation per track.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Spine
{
	public class ExposedList<T> : IEnumerable<T>
	{
		public T[] Items = new T[4];
		public int Count;
		public void Add(T item)
		{
			if (Count == Items.Length) System.Array.Resize(ref Items, Count * 2);
			Items[Count++] = item;
		}
		public IEnumerator<T> GetEnumerator() { for (int i = 0; i < Count; i++) yield return Items[i]; }
		IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
	}

	public class SlotData
	{
		public string name;
		public string AttachmentName { get; set; }
		public SlotData(string name) { this.name = name; }
	}

	public class SkeletonData
	{
		public ExposedList<SlotData> Slots { get; } = new ExposedList<SlotData>();
	}

	public class Skin
	{
		public string Name { get; }
		public Skin(string name) { Name = name; }
	}

	public class Skeleton
	{
		public Skin Skin { get; private set; }
		/// <summary>
		/// Any name becomes a skin here, and null clears it, where the Spine runtime throws when
		/// the skeleton data has no skin of that name.
		/// </summary>
		public void SetSkin(string skinName) { Skin = skinName == null ? null : new Skin(skinName); }
	}

	public class TrackEntry
	{
		public string AnimationName { get; internal set; }
	}

	public class AnimationState
	{
		readonly Dictionary<int, TrackEntry> tracks = new Dictionary<int, TrackEntry>();
		/// <summary>
		/// Any name is accepted, where the Spine runtime throws for an animation missing from the
		/// skeleton data.
		/// </summary>
		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
			=> tracks[trackIndex] = new TrackEntry { AnimationName = animationName };
		public TrackEntry GetCurrent(int trackIndex) => tracks.TryGetValue(trackIndex, out var e) ? e : null;
	}
}

namespace Spine.Unity
{
	[System.AttributeUsage(System.AttributeTargets.Field)] public class SpineAnimation : System.Attribute { }
	[System.AttributeUsage(System.AttributeTargets.Field)] public class SpineSkin : System.Attribute { }

	public class SkeletonDataAsset : ScriptableObject
	{
		SkeletonData data;
		// The host fills the returned data's Slots.
		public SkeletonData GetSkeletonData(bool quiet) => data ?? (data = new SkeletonData());
	}

	public class SkeletonRenderer : MonoBehaviour
	{
		Skeleton _skeleton;
		public SkeletonDataAsset skeletonDataAsset;
		public Skeleton skeleton => _skeleton ?? (_skeleton = new Skeleton());
	}

	public class SkeletonAnimation : SkeletonRenderer
	{
		Spine.AnimationState _state;
		public Spine.AnimationState state => _state ?? (_state = new Spine.AnimationState());
	}

	public class SkeletonUtility : MonoBehaviour
	{
		SkeletonRenderer _renderer;
		// The renderer on the same object unless set.
		public SkeletonRenderer skeletonRenderer { get => _renderer != null ? _renderer : (_renderer = GetComponent<SkeletonRenderer>()); set => _renderer = value; }
	}
}

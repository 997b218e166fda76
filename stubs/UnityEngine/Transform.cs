// Stand-in for Unity's engine: Transform and RectTransform; world values are composed through the parent chain (TRS).
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Transform() { }
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent { get => _parent; set => SetParent(value, true); }
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 position
		{
			get => _parent is null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent is null ? value : _parent.InverseTransformPoint(value);
		}
		public Quaternion rotation
		{
			get => _parent is null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent is null ? value : Inverse(_parent.rotation) * value;
		}
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }

		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (ReferenceEquals(p, _parent)) return;
			for (var t = p; t is not null; t = t._parent)
				if (ReferenceEquals(t, this)) { Debug.LogError("Can't parent " + name + " under its own child."); return; }
			Vector3 pos = position, scale = lossyScale;
			Quaternion rot = rotation;
			bool was = gameObject.activeInHierarchy;
			Link(p);
			if (worldPositionStays)
			{
				position = pos;
				rotation = rot;
				localScale = p is null ? scale : Divide(scale, p.lossyScale);
			}
			Engine.ActiveChanged(gameObject, was);
		}

		internal void Link(Transform p)
		{
			_parent?.children.Remove(this);
			_parent = p;
			p?.children.Add(this);
		}
		internal void CopyTo(Transform t)
		{
			t.localPosition = localPosition; t.localRotation = localRotation; t.localScale = localScale;
			if (this is RectTransform a && t is RectTransform b) b.pivot = a.pivot;
		}
		// Moves the place in the hierarchy over to a replacing transform (AddComponent<RectTransform>).
		internal void HandOver(Transform t)
		{
			CopyTo(t);
			t._parent = _parent;
			if (_parent is not null) _parent.children[_parent.children.IndexOf(this)] = t;
			foreach (var c in children) { c._parent = t; t.children.Add(c); }
			children.Clear();
			_parent = null;
		}

		/// <summary>
		/// lossyScale and TransformPoint are internal here but public in Unity. This lossyScale
		/// multiplies the scales straight down the chain, which matches Unity only while no parent
		/// is rotated.
		/// </summary>
		internal Vector3 lossyScale => _parent is null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);
		internal Vector3 TransformPoint(Vector3 p)
		{
			var v = localPosition + localRotation * Vector3.Scale(localScale, p);
			return _parent is null ? v : _parent.TransformPoint(v);
		}
		internal Vector3 InverseTransformPoint(Vector3 p)
		{
			if (_parent is not null) p = _parent.InverseTransformPoint(p);
			return Divide(Inverse(localRotation) * (p - localPosition), localScale);
		}
		static Quaternion Inverse(Quaternion q)
		{
			float n = q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w;
			return n == 0 ? Quaternion.identity : new Quaternion(-q.x / n, -q.y / n, -q.z / n, q.w / n);
		}
		static float Div(float a, float b) => b == 0 ? 0 : a / b;
		static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(Div(a.x, b.x), Div(a.y, b.y), Div(a.z, b.z));
	}

	public class RectTransform : Transform
	{
		internal RectTransform() { }
		public Vector2 pivot = new Vector2(0.5f, 0.5f);
	}
}

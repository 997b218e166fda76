// Stand-in for Unity's engine: the object model (Object, GameObject, Component, Behaviour, MonoBehaviour, ScriptableObject).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	[Flags] public enum HideFlags { None = 0, HideInInspector = 2 }

	public class Object
	{
		string _name = "";
		internal bool destroyed;
		public HideFlags hideFlags;
		public virtual string name { get => _name; set => _name = value; }
		public override string ToString() => name + " (" + GetType().FullName + ")";

		// A destroyed object compares equal to null, as in Unity.
		static bool Gone(Object o) => o is null || o.destroyed;
		public static bool operator ==(Object a, Object b) => Gone(a) || Gone(b) ? Gone(a) && Gone(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Gone(o);

		public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);
		public static Object Instantiate(Object original) => Engine.Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go is not null) go.root.keep = true;
		}
		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (var c in Engine.LiveComponents<T>())
				if (((Component)(Object)c).gameObject.activeInHierarchy) return c;
			return null;
		}
		// Scene objects only (not prefabs), as in Unity.
		public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
		{
			var found = new List<T>();
			foreach (var c in Engine.LiveComponents<T>())
				if (includeInactive || ((Component)(Object)c).gameObject.activeInHierarchy) found.Add(c);
			return found.ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool self = true, keep, asset;
		/// <summary>
		/// Any string is accepted here. Unity throws when a tag that is not defined in the project
		/// is set.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; internal set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, typeof(Transform)) { }
		internal GameObject(string name, Type transformType)
		{
			this.name = name;
			Engine.Register(this);
			transform = (Transform)Engine.Attach(this, transformType);
		}

		internal GameObject root { get { var t = transform; while (t.parent is not null) t = t.parent; return t.gameObject; } }
		// False inside a prefab made with Engine.Prefab: assets are never awakened or updated.
		internal bool inScene => !root.asset;
		public bool activeSelf => self;
		public bool activeInHierarchy => self && !destroyed && (transform.parent is null ? !asset : transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => Engine.SetActive(this, value);

		public T GetComponent<T>() { foreach (var c in components) if (c is T t) return t; return default; }
		public Component GetComponent(Type type) { foreach (var c in components) if (type.IsInstanceOfType(c)) return c; return null; }
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			if (!includeInactive && !self) return default;
			var found = GetComponent<T>();
			if (found != null) return found;
			foreach (var child in transform.children.ToArray())
				if ((found = child.gameObject.GetComponentInChildren<T>(includeInactive)) != null) return found;
			return default;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var all = new List<T>();
			if (includeInactive || activeInHierarchy)
			{
				foreach (var c in components) if (c is T t) all.Add(t);
				foreach (var child in transform.children.ToArray()) all.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			}
			return all.ToArray();
		}
		public T AddComponent<T>() where T : Component => (T)Engine.Add(this, typeof(T));
		public void SendMessage(string methodName) => Engine.Send(this, methodName, null);
		public void SendMessage(string methodName, object value) => Engine.Send(this, methodName, new[] { value });
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject is null ? base.name : gameObject.name; set { if (gameObject is null) base.name = value; else gameObject.name = value; } }
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public Component GetComponent(Type type) => gameObject.GetComponent(type);
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
		public void SendMessage(string methodName, object value) => gameObject.SendMessage(methodName, value);
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;
		public bool enabled
		{
			get => _enabled;
			set { if (_enabled == value) return; _enabled = value; if (this is MonoBehaviour m) Engine.EnabledChanged(m); }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		// awoken: Awake ran; on: OnEnable ran without OnDisable since; started: Start ran.
		internal bool awoken, on, started;
		public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
		// Stops the coroutines running the named iterator method.
		public void StopCoroutine(string methodName) => Engine.StopCoroutines(this, c => c.routine.GetType().Name.StartsWith("<" + methodName + ">"));
		public void StopAllCoroutines() => Engine.StopCoroutines(this, c => true);
		public void Invoke(string methodName, float time) => Engine.AddInvoke(this, methodName, time, 0, false);
		public void InvokeRepeating(string methodName, float time, float repeatRate) => Engine.AddInvoke(this, methodName, time, repeatRate, true);
		public void CancelInvoke() => Engine.CancelInvoke(this, null);
		public void CancelInvoke(string methodName) => Engine.CancelInvoke(this, methodName);
		public static void print(object message) => Debug.Log(message);
	}

	public class ScriptableObject : Object
	{
		/// <summary>
		/// No Awake or OnEnable runs on the new instance here, unlike Unity, which calls both on
		/// creation.
		/// </summary>
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}
}

// Stand-in for Unity's engine: the frame loop, scenes, script messages, coroutines, Invoke, Instantiate and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float seconds; public WaitForSeconds(float seconds) { this.seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }
	public class AsyncOperation : YieldInstruction
	{
		internal int frames;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}
	public sealed class Coroutine : YieldInstruction
	{
		internal enum Wait { Frame, Seconds, EndOfFrame, Fixed, Async, Routine }
		internal readonly MonoBehaviour owner;
		internal readonly IEnumerator routine;
		internal readonly List<Coroutine> waiters = new List<Coroutine>();
		internal Wait wait;
		internal object on;
		internal double until;
		internal int frame;
		internal long seq;
		internal bool done;
		internal Coroutine(MonoBehaviour owner, IEnumerator routine) { this.owner = owner; this.routine = routine; }
	}

	public static class Time
	{
		internal static double now;
		public static float time => (float)now;
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float timeScale = 1f;
		public static float fixedDeltaTime = 0.02f;
		public static int frameCount { get; internal set; }
		internal static void Reset() { now = 0; deltaTime = smoothDeltaTime = 0; timeScale = 1f; fixedDeltaTime = 0.02f; frameCount = 0; }
	}

	// The host's handle on the engine: it registers scenes, builds objects and steps frames.
	public static class Engine
	{
		public static float frameTime = 1f / 60f;
		// Exceptions thrown by scripts the engine called (also logged to stderr, as Unity logs them).
		public static readonly List<Exception> exceptions = new List<Exception>();

		sealed class Invocation { public MonoBehaviour owner; public string method; public double at; public float rate; public bool repeat, dead; }
		static readonly object gate = new object();
		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Component> components = new List<Component>();
		static readonly List<Coroutine> routines = new List<Coroutine>();
		static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<MonoBehaviour> starts = new List<MonoBehaviour>();
		static readonly List<(Object obj, double at)> doomed = new List<(Object, double)>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
		static string nextScene;
		static AsyncOperation nextOp;
		static int hold;
		static bool stepping;
		static long seq;
		static double fixedTime;

		// Every live component of type T in scene objects (not prefabs), in creation order.
		internal static IEnumerable<T> LiveComponents<T>()
		{
			foreach (var c in Snapshot(components))
				if (c is T t && !c.destroyed && c.gameObject.inScene) yield return t;
		}

		public static void RegisterScene(string name, Action build) => scenes[name] = build;

		// Runs a builder as a scene load does: messages are held back until it returns, then Awake/OnEnable
		// run for the active objects in creation order; Start follows at the next Step.
		public static void Build(Action build)
		{
			hold++;
			try { build(); }
			finally
			{
				if (--hold == 0)
				{
					foreach (var c in Snapshot(components))
						if (c is MonoBehaviour m) Wake(m);
					if (!stepping) BuryDue();
				}
			}
		}

		// Makes go (with its children) a prefab: never awakened or updated, kept across scene loads;
		// Instantiate(go) gives live copies.
		public static GameObject Prefab(GameObject go)
		{
			bool was = go.activeInHierarchy;
			go.transform.Link(null);
			go.asset = true;
			if (was) Deactivate(go);
			return go;
		}

		public static void Step(int frames = 1)
		{
			for (int i = 0; i < frames; i++)
			{
				stepping = true;
				try { Frame(); }
				finally { stepping = false; }
			}
		}

		static void Frame()
		{
			Time.frameCount++;
			// Each frame advances by exactly frameTime times timeScale, with no cap, unlike Unity,
			// which limits a frame's delta to Time.maximumDeltaTime. So a large frameTime runs
			// every fixed step it covers in the loop below.
			float dt = frameTime * Time.timeScale;
			Time.now += dt;
			// smoothDeltaTime is just this frame's step here, while Unity's is smoothed over
			// recent frames.
			Time.deltaTime = Time.smoothDeltaTime = dt;
			Input.NewFrame();
			LoadPendingScene();
			while (starts.Count > 0)
			{
				var batch = starts.ToArray();
				starts.Clear();
				foreach (var m in batch)
					if (m.on && !m.started && !m.destroyed)
					{
						m.started = true;
						if (Call(m, "Start") is IEnumerator e) StartCoroutine(m, e);
					}
			}
			double now = Time.now;
			while (fixedTime + Time.fixedDeltaTime <= now + 1e-9)
			{
				fixedTime += Time.fixedDeltaTime;
				Time.now = fixedTime;
				Time.deltaTime = Time.fixedDeltaTime;
				Broadcast("FixedUpdate");
				Resume(c => c.wait == Coroutine.Wait.Fixed);
			}
			Time.now = now;
			Time.deltaTime = dt;
			Broadcast("Update");
			Resume(c => c.wait switch
			{
				Coroutine.Wait.Frame => c.frame < Time.frameCount,
				Coroutine.Wait.Seconds => c.frame < Time.frameCount && Time.now >= c.until,
				Coroutine.Wait.Async => ((AsyncOperation)c.on).isDone,
				_ => false
			});
			RunInvokes();
			Broadcast("LateUpdate");
			Resume(c => c.wait == Coroutine.Wait.EndOfFrame);
			BuryDue();
		}

		// Destroys the old scene (all but DontDestroyOnLoad objects and prefabs) and builds the new one.
		static void LoadPendingScene()
		{
			if (nextScene is null) return;
			// An async load here always waits three frames, with progress 0.3, 0.6 and 0.9, and
			// builds the scene on the fourth, setting progress to 1 and isDone. Unity's timing
			// follows the real load, and Unity also has allowSceneActivation to hold a load at
			// 0.9, which this stub lacks.
			if (nextOp is not null && nextOp.frames < 3) { nextOp.progress = 0.3f * ++nextOp.frames; return; }
			var build = scenes[nextScene];
			var op = nextOp;
			nextScene = null;
			nextOp = null;
			foreach (var go in Snapshot(objects))
				if (go.transform.parent is null && !go.keep && !go.asset) DestroyNow(go);
			Build(build);
			if (op is not null) { op.progress = 1; op.isDone = true; }
		}

		internal static void LoadScene(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been registered."); return; }
			nextScene = name;
			nextOp = null;
		}

		internal static AsyncOperation LoadSceneAsync(string name)
		{
			LoadScene(name);
			if (nextScene != name) return null;
			return nextOp = new AsyncOperation();
		}

		public static void Reset()
		{
			hold = 0;
			stepping = false;
			foreach (var go in Snapshot(objects))
				if (go.transform.parent is null) DestroyNow(go);
			lock (gate) { objects.Clear(); components.Clear(); routines.Clear(); invokes.Clear(); doomed.Clear(); }
			starts.Clear();
			scenes.Clear();
			nextScene = null;
			nextOp = null;
			frameTime = 1f / 60f;
			fixedTime = 0;
			Time.Reset();
			Input.Reset();
			Application.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			exceptions.Clear();
		}

		static T[] Snapshot<T>(List<T> list) { lock (gate) return list.ToArray(); }

		internal static void Register(GameObject go) { lock (gate) objects.Add(go); }

		internal static Component Attach(GameObject go, Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = go;
			// As the serializer does, an event field is never null.
			foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance))
				if (IsEvent(f.FieldType) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && f.GetValue(c) == null)
					f.SetValue(c, Activator.CreateInstance(f.FieldType));
			go.components.Add(c);
			lock (gate) components.Add(c);
			return c;
		}

		internal static Component Add(GameObject go, Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				var old = go.transform;
				if (type.IsInstanceOfType(old)) return old;
				var t = (Transform)Attach(go, type);
				go.components.Remove(t);
				go.components[0] = t;
				old.HandOver(t);
				old.destroyed = true;
				lock (gate) components.Remove(old);
				return go.transform = t;
			}
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (go.GetComponent(r.type) is null) Add(go, r.type);
			var c = Attach(go, type);
			if (c is MonoBehaviour m) Wake(m);
			return c;
		}

		// --- messages ---

		// The most derived method of that name and parameter count, any visibility.
		static MethodInfo Find(Type type, string name, int argc)
		{
			lock (methods)
			{
				if (methods.TryGetValue((type, name, argc), out var found)) return found;
				for (var t = type; found is null && t is not null && t != typeof(MonoBehaviour); t = t.BaseType)
					foreach (var mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (mi.Name == name && mi.GetParameters().Length == argc) { found = mi; break; }
				return methods[(type, name, argc)] = found;
			}
		}

		static object Run(object target, MethodInfo mi, object[] args)
		{
			if (mi is null) return null;
			try { return mi.Invoke(target, args); }
			catch (TargetInvocationException e) { Report(e.InnerException ?? e); return null; }
		}

		static object Call(MonoBehaviour m, string name) => Run(m, Find(m.GetType(), name, 0), null);

		internal static void Report(Exception e)
		{
			lock (exceptions) exceptions.Add(e);
			Debug.LogError(e);
		}

		static void Broadcast(string message)
		{
			foreach (var c in Snapshot(components))
				if (c is MonoBehaviour m && m.on && m.started && !m.destroyed) Call(m, message);
		}

		internal static void Send(GameObject go, string name, object[] args)
		{
			if (!go.activeInHierarchy) return;
			bool received = false;
			foreach (var c in go.components.ToArray())
			{
				if (c is not MonoBehaviour m || m.destroyed) continue;
				var mi = args is null ? null : Find(m.GetType(), name, 1);
				if (mi is not null && args[0] is not null && !mi.GetParameters()[0].ParameterType.IsInstanceOfType(args[0])) mi = null;
				var a = mi is null ? null : args;
				mi ??= Find(m.GetType(), name, 0);
				if (mi is null) continue;
				received = true;
				Run(m, mi, a);
			}
			if (!received) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// --- activation ---

		// Awake (first time) and OnEnable for a component whose object is active; Start is queued.
		static void Wake(MonoBehaviour m)
		{
			if (hold > 0 || m.destroyed || !m.gameObject.activeInHierarchy) return;
			if (!m.awoken) { m.awoken = true; Call(m, "Awake"); }
			if (m.enabled && !m.on && !m.destroyed && m.gameObject.activeInHierarchy)
			{
				m.on = true;
				Call(m, "OnEnable");
				if (!m.started) starts.Add(m);
			}
		}

		static void Activate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
			{
				if (!go.activeInHierarchy) return;
				if (c is MonoBehaviour m) Wake(m);
			}
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeInHierarchy) Activate(child.gameObject);
		}

		// OnDisable for what was enabled; the coroutines of the hierarchy stop.
		static void Deactivate(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour m)
				{
					StopCoroutines(m, r => true);
					if (m.on) { m.on = false; Call(m, "OnDisable"); }
				}
			foreach (var child in go.transform.children.ToArray()) Deactivate(child.gameObject);
		}

		internal static void SetActive(GameObject go, bool value)
		{
			if (go.self == value || go.destroyed) return;
			bool was = go.activeInHierarchy;
			go.self = value;
			ActiveChanged(go, was);
		}

		internal static void ActiveChanged(GameObject go, bool was)
		{
			bool now = go.activeInHierarchy;
			if (was && !now) Deactivate(go);
			else if (!was && now) Activate(go);
		}

		internal static void EnabledChanged(MonoBehaviour m)
		{
			if (m.gameObject is null) return;
			if (m.enabled) { if (m.awoken) Wake(m); }
			else if (m.on) { m.on = false; Call(m, "OnDisable"); }
		}

		// --- destroy ---

		// Inside a frame or a build, destruction waits for its end (as Unity's does); from the host it is at once.
		internal static void Destroy(Object obj, float t)
		{
			if (obj is null || obj.destroyed) return;
			if (t > 0 || stepping || hold > 0) lock (gate) doomed.Add((obj, Time.now + t));
			else DestroyNow(obj);
		}

		static void BuryDue()
		{
			List<Object> due = new List<Object>();
			lock (gate)
			{
				foreach (var d in doomed) if (d.at <= Time.now) due.Add(d.obj);
				doomed.RemoveAll(d => d.at <= Time.now);
			}
			foreach (var o in due) DestroyNow(o);
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj is null || obj.destroyed) return;
			switch (obj)
			{
				case GameObject go:
					if (go.activeInHierarchy) Deactivate(go);
					Kill(go);
					go.transform.Link(null);
					break;
				case Transform:
					Debug.LogError("Destroying the transform component is not allowed.");
					break;
				case Component c:
					if (c is MonoBehaviour m)
					{
						StopCoroutines(m, r => true);
						CancelInvoke(m, null);
						if (m.on) { m.on = false; Call(m, "OnDisable"); }
						if (m.awoken) Call(m, "OnDestroy");
					}
					c.destroyed = true;
					c.gameObject.components.Remove(c);
					lock (gate) components.Remove(c);
					break;
				default:
					obj.destroyed = true;
					break;
			}
		}

		// OnDestroy for the awakened scripts of the hierarchy, then it is gone.
		static void Kill(GameObject go)
		{
			foreach (var c in go.components.ToArray())
				if (c is MonoBehaviour m)
				{
					StopCoroutines(m, r => true);
					CancelInvoke(m, null);
					if (m.awoken) Call(m, "OnDestroy");
				}
			foreach (var child in go.transform.children.ToArray()) Kill(child.gameObject);
			lock (gate)
			{
				foreach (var c in go.components) { c.destroyed = true; components.Remove(c); }
				objects.Remove(go);
			}
			go.destroyed = true;
		}

		// --- instantiate ---

		// Copies a GameObject hierarchy (or a component's) like Unity: references inside it point to the copies,
		// serializable plain values are deep-copied, references outside stay.
		internal static Object Clone(Object original)
		{
			if (original is null || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var source = original as GameObject ?? (original as Component)?.gameObject;
			if (source is null)
			{
				var copy = (Object)New(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				copy.hideFlags = original.hideFlags;
				return copy;
			}
			var pairs = new List<(Component, Component)>();
			var root = CloneTree(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			root.transform.localPosition = source.transform.position;
			root.transform.localRotation = source.transform.rotation;
			foreach (var (a, b) in pairs) CopyFields(a, b, map);
			if (hold == 0 && root.activeInHierarchy) Activate(root);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject s, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
		{
			var g = new GameObject(s.name, s.transform.GetType()) { tag = s.tag, hideFlags = s.hideFlags };
			g.self = s.self;
			map[s] = g;
			map[s.transform] = g.transform;
			s.transform.CopyTo(g.transform);
			g.transform.Link(parent);
			foreach (var c in s.components)
			{
				if (c is Transform) continue;
				var k = Attach(g, c.GetType());
				k.hideFlags = c.hideFlags;
				if (c is Behaviour b) ((Behaviour)k)._enabled = b._enabled;
				map[c] = k;
				pairs.Add((c, k));
			}
			foreach (var child in s.transform.children) CloneTree(child.gameObject, g.transform, map, pairs);
			return g;
		}

		static object New(Type t) => t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) is null
			? RuntimeHelpers.GetUninitializedObject(t) : Activator.CreateInstance(t, true);

		static bool IsCore(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject);

		// Engine-side types copy all their state; the game's types copy what Unity serializes.
		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			for (var t = from.GetType(); t is not null && t != typeof(object) && !IsCore(t); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (t.Assembly == typeof(Object).Assembly || Serialized(f)) f.SetValue(to, Copy(f.GetValue(from), map));
		}

		static bool IsEvent(Type t) => t != null && (t == typeof(Events.UnityEvent) || t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Events.UnityEvent<>) || IsEvent(t.BaseType));
		static bool Serialized(FieldInfo f) => !f.IsInitOnly && !f.IsNotSerialized && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && Serializable(f.FieldType);

		static bool Serializable(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (typeof(Delegate).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t)) return false;
			return t.IsClass && !t.IsAbstract && (t.IsSerializable || t.Namespace?.StartsWith("UnityEngine") == true);
		}

		static object Copy(object v, Dictionary<object, object> map)
		{
			// A null stays null in the copy. Unity's serializer instead gives a null field of a
			// plain serializable class a new instance.
			if (v is null) return null;
			if (v is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			var t = v.GetType();
			if (t.IsValueType || v is string) return v;
			if (map.TryGetValue(v, out var done)) return done;
			switch (v)
			{
				case Array a:
					var arr = Array.CreateInstance(t.GetElementType(), a.Length);
					map[v] = arr;
					for (int i = 0; i < a.Length; i++) arr.SetValue(Copy(a.GetValue(i), map), i);
					return arr;
				case IList l when t.IsGenericType:
					var list = (IList)Activator.CreateInstance(t);
					map[v] = list;
					foreach (var x in l) list.Add(Copy(x, map));
					return list;
				case IDictionary d when t.IsGenericType:
					var dict = (IDictionary)Activator.CreateInstance(t);
					map[v] = dict;
					foreach (DictionaryEntry e in d) dict[Copy(e.Key, map)] = Copy(e.Value, map);
					return dict;
			}
			if (!Serializable(t)) return v;
			var n = New(t);
			map[v] = n;
			CopyFields(v, n, map);
			return n;
		}

		// --- coroutines ---

		internal static Coroutine StartCoroutine(MonoBehaviour m, IEnumerator routine)
		{
			if (routine is null) { Debug.LogError("Coroutine routine is null."); return null; }
			if (!m.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + m.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine(m, routine);
			lock (gate) routines.Add(c);
			Advance(c);
			return c;
		}

		// Runs the coroutine to its next yield and notes what it waits for.
		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (c.done) return;
			if (!more) { Finish(c); return; }
			var y = c.routine.Current;
			c.seq = ++seq;
			c.frame = Time.frameCount;
			c.on = y;
			switch (y)
			{
				case WaitForSeconds w: c.wait = Coroutine.Wait.Seconds; c.until = Time.now + w.seconds; break;
				case WaitForEndOfFrame: c.wait = Coroutine.Wait.EndOfFrame; break;
				case WaitForFixedUpdate: c.wait = Coroutine.Wait.Fixed; break;
				case AsyncOperation: c.wait = Coroutine.Wait.Async; break;
				case Coroutine sub when !sub.done: c.wait = Coroutine.Wait.Routine; sub.waiters.Add(c); break;
				case IEnumerator e:
					var child = new Coroutine(c.owner, e);
					lock (gate) routines.Add(child);
					c.wait = Coroutine.Wait.Routine;
					c.on = child;
					child.waiters.Add(c);
					Advance(child);
					break;
				default: c.wait = Coroutine.Wait.Frame; break;
			}
		}

		static void Finish(Coroutine c)
		{
			c.done = true;
			lock (gate) routines.Remove(c);
			foreach (var w in c.waiters)
				if (!w.done && w.wait == Coroutine.Wait.Routine && w.on == c) Advance(w);
		}

		// Resumes those that yielded before this phase began and whose wait is over.
		static void Resume(Predicate<Coroutine> ready)
		{
			long limit = seq;
			foreach (var c in Snapshot(routines))
				if (!c.done && c.seq <= limit && c.wait != Coroutine.Wait.Routine && ready(c)) Advance(c);
		}

		internal static void StopCoroutines(MonoBehaviour m, Predicate<Coroutine> which)
		{
			lock (gate)
				routines.RemoveAll(c =>
				{
					if (c.owner != (object)m || !which(c)) return false;
					c.done = true;
					return true;
				});
		}

		// --- Invoke ---

		internal static void AddInvoke(MonoBehaviour m, string method, float delay, float rate, bool repeat)
		{
			lock (gate) invokes.Add(new Invocation { owner = m, method = method, at = Time.now + delay, rate = rate, repeat = repeat });
		}

		internal static void CancelInvoke(MonoBehaviour m, string method)
		{
			lock (gate)
				invokes.RemoveAll(i =>
				{
					if (i.owner != (object)m || (method is not null && i.method != method)) return false;
					i.dead = true;
					return true;
				});
		}

		// Each due call runs once per frame at most; a repeating one is due again rate seconds later.
		static void RunInvokes()
		{
			foreach (var i in Snapshot(invokes))
			{
				if (i.dead || i.at > Time.now) continue;
				if (i.owner.destroyed) { CancelInvoke(i.owner, null); continue; }
				if (i.repeat) i.at = i.rate > 0 ? i.at + i.rate : Time.now;
				else { i.dead = true; lock (gate) invokes.Remove(i); }
				var mi = Find(i.owner.GetType(), i.method, 0);
				if (mi is null) Debug.LogError("Trying to Invoke method: " + i.owner.GetType().Name + "." + i.method + " couldn't be called.");
				else Run(i.owner, mi, null);
			}
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
	}
}

// Stand-in for UnityEngine.Events: events with runtime listeners, and for UnityEvent the scene's
// (inspector-made) ones, which run first and which RemoveAllListeners leaves.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	[Serializable]
	public class UnityEvent
	{
		readonly List<UnityAction> persistent = new List<UnityAction>(), calls = new List<UnityAction>();
		public void AddPersistentListener(UnityAction call) => persistent.Add(call);
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		// Listeners added or removed while invoking take effect from the next Invoke.
		public void Invoke() { foreach (var c in persistent.Concat(calls).ToArray()) c(); }
	}

	[Serializable]
	public class UnityEvent<T0>
	{
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke(T0 arg0) { foreach (var c in calls.ToArray()) c(arg0); }
	}
}

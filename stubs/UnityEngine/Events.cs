// Stand-in for Unity's UnityEngine.Events (headless): actions and events holding runtime listeners.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	public abstract class UnityEventBase
	{
		readonly List<Delegate> listeners = new List<Delegate>();

		protected UnityEventBase()
		{
		}

		protected void AddCall(Delegate call)
		{
			listeners.Add(call);
		}

		protected void RemoveCall(Delegate call)
		{
			listeners.RemoveAll(d => d.Equals(call));
		}

		// Listeners added or removed by a listener take effect at the next Invoke, as in Unity.
		protected Delegate[] Calls()
		{
			return listeners.ToArray();
		}

		public void RemoveAllListeners()
		{
			listeners.Clear();
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) { AddCall(call); }
		public void RemoveListener(UnityAction call) { RemoveCall(call); }

		public void Invoke()
		{
			foreach (var call in Calls())
				((UnityAction)call)();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { AddCall(call); }
		public void RemoveListener(UnityAction<T0> call) { RemoveCall(call); }

		public void Invoke(T0 arg0)
		{
			foreach (var call in Calls())
				((UnityAction<T0>)call)(arg0);
		}
	}
}

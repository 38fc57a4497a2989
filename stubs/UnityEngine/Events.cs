// Stand-in for UnityEngine.Events: UnityAction delegates and the UnityEvent family with runtime listeners.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	[Serializable]
	public abstract class UnityEventBase
	{
		[NonSerialized] private List<Delegate> _listeners = new List<Delegate>();

		protected void AddDelegate(Delegate d) { if (d != null) Listeners.Add(d); }
		protected void RemoveDelegate(Delegate d) { if (d != null) Listeners.Remove(d); }
		private List<Delegate> Listeners => _listeners ?? (_listeners = new List<Delegate>());

		protected void InvokeAll(params object[] args)
		{
			foreach (var d in Listeners.ToArray())
			{
				switch (d)
				{
					case UnityAction a: a(); break;
					default:
						try { d.DynamicInvoke(args); }
						catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
						break;
				}
			}
		}

		public void RemoveAllListeners() => Listeners.Clear();
		/// <summary>Stand-in side: how many runtime listeners the event holds.</summary>
		internal int ListenerCount => Listeners.Count;
		public override string ToString() => base.ToString() + " " + GetType().FullName;
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call) => AddDelegate(call);
		public void RemoveListener(UnityAction call) => RemoveDelegate(call);
		public void Invoke() => InvokeAll();
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) => AddDelegate(call);
		public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);
		public void Invoke(T0 arg0) => InvokeAll(arg0);
	}

	[Serializable]
	public class UnityEvent<T0, T1> : UnityEventBase
	{
		public void AddListener(UnityAction<T0, T1> call) => AddDelegate(call);
		public void Invoke(T0 arg0, T1 arg1) => InvokeAll(arg0, arg1);
	}
}

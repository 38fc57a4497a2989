// Stand-in for Unity's yield instructions and Coroutine handle; EngineHost runs them.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float Seconds;
		public WaitForSeconds(float seconds) { Seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current => null;
		public bool MoveNext() => keepWaiting;
		public virtual void Reset() { }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal readonly MonoBehaviour Owner;
		internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
		internal bool Done, EndOfFrame;
		internal int LastFrame;
		internal float ResumeAt;
		internal Coroutine WaitCoroutine;
		internal AsyncOperation WaitOperation;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Owner = owner;
			Stack.Push(routine);
		}

		internal bool IsReady()
		{
			if (WaitCoroutine != null) return WaitCoroutine.Done;
			if (WaitOperation != null) return WaitOperation.isDone;
			if (ResumeAt > 0f) return Time.time >= ResumeAt;
			return EndOfFrame || LastFrame < Time.frameCount;
		}
	}

	public class AsyncOperation : YieldInstruction
	{
		private bool _isDone;
		private Action<AsyncOperation> _completed;
		public virtual bool isDone => _isDone;
		public virtual float progress => isDone ? 1f : 0f;
		public event Action<AsyncOperation> completed
		{
			add { if (isDone) value(this); else _completed += value; }
			remove { _completed -= value; }
		}
		/// <summary>Stand-in side: the operation finishes and calls its completed handlers.</summary>
		protected internal void Complete()
		{
			if (_isDone) return;
			_isDone = true;
			_completed?.Invoke(this);
		}
	}
}

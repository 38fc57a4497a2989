using System;
using System.Collections.Generic;

namespace NORLAFEN.Common
{
    /// <summary>
    /// A promise that is settled from the outside, by Resolve or Reject. Handlers given to Then run once it settles,
    /// or at once when it has already settled.
    /// </summary>
    public class Deferred<V, E> : Promise<V, E>
    {
        private List<Action<Promise<V, E>>> _handlers = new List<Action<Promise<V, E>>>();

        public PromiseState State { get; private set; }
        public bool Pending => State == PromiseState.Pending;
        public bool Rejected => State == PromiseState.Rejected;
        public bool Resolved => State == PromiseState.Resolved;
        public V Value { get; private set; }
        public E Error { get; private set; }
        public Promise<V, E> Promise => this;

        public void Resolve()
        {
            Resolve(default(V));
        }

        public void Resolve(V value)
        {
            if (!Pending)
            {
                return;
            }
            Value = value;
            Settle(PromiseState.Resolved);
        }

        public void Reject(E error)
        {
            if (!Pending)
            {
                return;
            }
            Error = error;
            Settle(PromiseState.Rejected);
        }

        public void Then(Action<Promise<V, E>> handler)
        {
            if (Pending)
            {
                _handlers.Add(handler);
            }
            else
            {
                handler(this);
            }
        }

        public void Then(Action<IPromise> handler)
        {
            Then((Promise<V, E> promise) => handler(promise));
        }

        private void Settle(PromiseState state)
        {
            State = state;
            var handlers = _handlers;
            _handlers = new List<Action<Promise<V, E>>>();
            foreach (var handler in handlers)
            {
                handler(this);
            }
        }
    }

    /// <summary>A deferred that carries neither a value nor an error.</summary>
    public class Deferred : Deferred<None, None>
    {
        public new IPromise Promise => this;

        public void Reject()
        {
            Reject(null);
        }
    }
}

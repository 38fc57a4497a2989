using System;

namespace NORLAFEN.Common
{
    /// <summary>
    /// Waits for every promise added to it: once Then is called it resolves when all have resolved, and it rejects
    /// with the first rejection.
    /// </summary>
    public class WaitGroup<E> : Promise<None, E>
    {
        private readonly Deferred<None, E> _deferred = new Deferred<None, E>();
        private int _pendingCount;
        private bool _waiting;

        public PromiseState State => _deferred.State;
        public bool Pending => _deferred.Pending;
        public bool Rejected => _deferred.Rejected;
        public bool Resolved => _deferred.Resolved;
        public None Value => _deferred.Value;
        public E Error => _deferred.Error;

        public void Add<V>(Promise<V, E> promise)
        {
            _pendingCount++;
            promise.Then((Promise<V, E> p) =>
            {
                _pendingCount--;
                if (p.Rejected)
                {
                    _deferred.Reject(p.Error);
                }
                ResolveWhenDone();
            });
        }

        public void Then(Action<Promise<None, E>> handler)
        {
            _waiting = true;
            _deferred.Then(handler);
            ResolveWhenDone();
        }

        public void Then(Action<IPromise> handler)
        {
            Then((Promise<None, E> p) => handler(p));
        }

        private void ResolveWhenDone()
        {
            if (_waiting && _pendingCount == 0)
            {
                _deferred.Resolve();
            }
        }
    }
}

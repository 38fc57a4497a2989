using System.Collections;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Common
{
    /// <summary>
    /// A deferred that settles itself by running its Sequence as a coroutine on the handler it is given.
    /// </summary>
    public abstract class RunnableDeferred<V, E> : Deferred<V, E>
    {
        protected abstract IEnumerator Sequence();

        public Promise<V, E> HandleAndReturn(ICoroutineHandler handler)
        {
            handler.StartCoroutine(Sequence());
            return this;
        }
    }
}

using UnityEngine;

namespace NORLAFEN.Common
{
    /// <summary>Yield it from a coroutine to wait while a promise is pending.</summary>
    public class WaitForPromise : CustomYieldInstruction
    {
        private readonly IPromise _promise;

        public WaitForPromise(IPromise promise)
        {
            _promise = promise;
        }

        public override bool keepWaiting => _promise.Pending;
    }
}

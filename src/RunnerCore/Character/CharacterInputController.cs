/*
 * Buffers the most recent swipe and retries it on the character motor every frame until the motor
 * accepts it or half a second passes. Swipes arrive through the input singleton's OnSwipe event,
 * which is subscribed while enabled. Each accepted swipe adds one to the shared move counter.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.RunnerCore.Character
{
    public class CharacterInputController : MonoBehaviour
    {
        /// <summary>
        /// Seconds a swipe stays queued. The timer accumulates real frame time, so a swipe is
        /// dropped once more than 0.5 s has passed since it arrived.
        /// </summary>
        public const float MaximumInputQueueDuration = 0.5f;
        [SerializeField] private CharacterMotor _motor;        
        [SerializeField] private IntReference _moveCounter;
        private SwipeDir _queuedInput;
        private float _queuedInputTimer;

        #region Setup
        //--------------------------------------------------------------------//

        private void OnEnable()
        {
            NorlafenInput.Instance.OnSwipe.AddListener(NorlafenInput_OnSwipe);
        }

        private void OnDisable()
        {
            // Checks IsInstantiated before touching Instance, so disabling goes through Instance
            // only when an input object exists.
            if (NorlafenInput.IsInstantiated())
            {
                NorlafenInput.Instance.OnSwipe.RemoveListener(NorlafenInput_OnSwipe);
            }
        }

        private void NorlafenInput_OnSwipe(SwipeDir swipeDir)
        {
            _queuedInput = swipeDir;
            // A new swipe replaces any older one that is still pending and gets a full queue
            // window.
            _queuedInputTimer = 0f;
        }

        //--------------------------------------------------------------------//
        #endregion

        #region Frame Update
        //--------------------------------------------------------------------//

        private void Update()
        {
            _queuedInputTimer += Time.deltaTime;
            // With a swipe at t=0 that the motor keeps rejecting, it is retried on every frame
            // until the accumulated time exceeds 0.5 s, and then it is discarded.
            if (_queuedInputTimer > MaximumInputQueueDuration)
            {
                // Clear queued input
                _queuedInput = SwipeDir.None;
            }
            else if (_motor.ProcessInput(_queuedInput))
            {
                // Input succeeded
                _moveCounter.Value += 1;
                // Clearing after success means one swipe produces at most one move.
                _queuedInput = SwipeDir.None;
            }
        }

        //--------------------------------------------------------------------//
        #endregion
    }
}

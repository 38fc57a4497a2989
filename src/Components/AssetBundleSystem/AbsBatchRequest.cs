/*
 * Groups several AbsRequest loads into one operation that reports combined progress and a single
 * success or error outcome. The constructor hooks each child's OnIsDone, so the batch fires its
 * own OnIsDone once all children are done and fires OnProgress when the averaged progress moves.
 * Update and IsDone both poll every child and pass the result to CheckOnSuccess, which fires
 * OnSuccess or OnError once; IsSuccess stays false until that has happened.
 */
using System.Collections.Generic;
using AssetBundles;
using NORLAFEN.Components.Logging;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Components.AssetBundleSystem
{
    public class AbsBatchRequestEvent : UnityEvent<AbsBatchRequest>
    {
        
    }

    public class AbsBatchRequest : AssetBundleLoadOperation
    {
        #region Classes

        #endregion


        #region Constants

        #endregion


        #region Enums

        #endregion


        #region Events

        #endregion


        #region Fields

        public AbsBatchRequestEvent OnStart = new AbsBatchRequestEvent();
        public AbsBatchRequestEvent OnProgress = new AbsBatchRequestEvent();
        public AbsBatchRequestEvent OnSuccess = new AbsBatchRequestEvent();
        public AbsBatchRequestEvent OnError = new AbsBatchRequestEvent();
        
        /// <summary>
        /// These flags let OnIsDone, the first unknown-progress report and the success or error
        /// outcome fire at most once per batch; Reset only resets the children and leaves these
        /// flags as they are.
        /// </summary>
        private bool _hasShownUnknownProgress;
        private float _lastProgress = UnknownProgress;
        private bool _hasInvokedOnSuccess;
        private bool _hasInvokedOnIsDone;

        private readonly List<AbsRequest> _absRequests;

        #endregion


        #region MonoBehaviour Methods

        public AbsBatchRequest(List<AbsRequest> absRequests)
        {
            _absRequests = absRequests;
            
            foreach (var absRequest in _absRequests)
            {
                absRequest.OnIsDone.AddListener(() =>
                {
                    // Checked on every child completion; only the completion that leaves all
                    // children done fires OnIsDone, and the flag stops later callbacks from firing
                    // it again.
                    if (!_hasInvokedOnIsDone && _absRequests.TrueForAll(request => request.IsDone()))
                    {
                        _hasInvokedOnIsDone = true;
                        OnIsDone.Invoke();
                    }

                    // Reports the first callback even while progress is still the unknown value,
                    // then reports only when the averaged Progress differs from the last value
                    // sent.
                    if ((_lastProgress == UnknownProgress && !_hasShownUnknownProgress) || 
                        (_lastProgress != Progress))
                    {
                        _hasShownUnknownProgress = true;
                        _lastProgress = Progress;
                        OnProgress.Invoke(this);
                    }
                });
            }
            
            OnStart.Invoke(this);
        }

        #endregion


        #region Methods

        public override float Progress
        {
            get
            {
                float progressSum = 0.0f;
                
                foreach (var absRequest in AbsRequests)
                {
                    // Unknown children add nothing but still count in the divisor: with progresses
                    // 1.0, 0.5 and unknown, the result is 1.5 / 3 = 0.5.
                    if (absRequest.Progress != UnknownProgress)
                    {
                        progressSum += absRequest.Progress;
                    }
                }
                
                // Also covers an empty list, which would otherwise compute 0 / 0.
                if (progressSum == 0.0f)
                {
                    return 0.0f;
                }
                return progressSum / _absRequests.Count;
            }
        }

        public string ErrorMessage
        {
            get
            {
                string errorMessage = string.Empty;
                foreach (var absRequests in AbsRequests)
                {
                    errorMessage += absRequests.ErrorMessage + "...\n";
                }

                return errorMessage;
            }
        }

        public List<AbsRequest> AbsRequests => _absRequests;

        public void Reset()
        {
            foreach (var absRequest in AbsRequests)
            {
                absRequest.Reset();
            }
        }

        public override bool Update()
        {
            bool isUpdateComplete = true;

            foreach (var absRequest in AbsRequests)
            {
                // Every child is updated on each call without stopping at the first unfinished
                // one, so all of them advance together.
                bool isAssetBundleLoaded = absRequest.Update();
                if (!isAssetBundleLoaded)
                {
                    isUpdateComplete = false;
                }
            }

            // Fires on every Update whether or not progress changed, unlike the filtered report in
            // the OnIsDone listener.
            OnProgress.Invoke(this);

            CheckOnSuccess(isUpdateComplete);
            
            return isUpdateComplete;
        }

        public override bool IsDone()
        {
            bool isDone = true;
            
            foreach (var absRequest in AbsRequests)
            {
                var isAbsRequestSuccess = absRequest.IsDone();
                if (!isAbsRequestSuccess)
                {
                    isDone = false;
                }
            }
            
            // Polling IsDone alone is enough to trigger the one-time OnSuccess or OnError.
            CheckOnSuccess(isDone);
            
            return isDone;
        }

        private void CheckOnSuccess(bool isDone)
        {
            if (isDone && !_hasInvokedOnSuccess)
            {
                _hasInvokedOnSuccess = true;
                if (_absRequests.TrueForAll(request => request.IsSuccess()))
                {
                    OnSuccess.Invoke(this);
                }
                else
                {
                    OnError.Invoke(this);
                }
            }
        }

        public override bool IsSuccess()
        {
            // Needs CheckOnSuccess to have run with everything done, so this is false before the
            // first Update or IsDone call that sees completion, even if all children already
            // succeeded.
            return _hasInvokedOnSuccess && _absRequests.TrueForAll(request => request.IsSuccess());
        }

        #endregion
    }
}

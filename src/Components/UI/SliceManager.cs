using System;
using System.Collections.Generic;
using NORLAFEN.Components.Logging;
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    /// <summary>
    /// The SliceManager responsibility is to instantiate, activate, dactivate, cache and destroy Slices and their assets
    /// based on the state of the underlaying data model of the application.
    /// In order to update the current stack of Slices, you can use Update methods that exist like, SendToFront, SendToBack etc.
    /// </summary>
    public class SliceManager : MonoBehaviour
    {
        /// <summary>
        /// Parent for every slice instance. Cached instances are reparented here again when they
        /// are reused.
        /// </summary>
        [SerializeField]
        private Transform _sliceRoot;

        // Reference to what slice identifier is next.
        private int _sliceIdentifier;

        // The starting depth for all the cameras in the slicemanager. Modifting this value might
        // effect how slices are draw on served slices.
        [SerializeField]
        private int _renderingDepthStartAt = 10;

        // This value has to be high enough that slices don't render eachothers
        // sprites when they are placed beside each other. Depends on the sprite sizes
        // needed in the game.
        [SerializeField, Tooltip("This value determines the offset between each active slice in the x-axis. If at any point slice A renders elements from slice B, this value must be increased.")]
        private float _offsetBetweenSlices = 5000;

        /// <summary>
        /// Caches all the Slices which are not in use.
        /// </summary>
        private List<Slice> _sliceCache = new List<Slice>();

        /// <summary>
        /// Contains the list of unity instantiated Slice prefabs.
        /// </summary>
        private List<Slice> _activeSlices = new List<Slice>();

        /// <summary>
        /// Contains a list of Transitions which are active at the moment.
        /// This is needed since a single slice can only do a single transition at a time.
        /// </summary>
        private Dictionary<Slice, Transition> _activeTransitions = new Dictionary<Slice, Transition>();

        /// <summary>
        /// Returns all the active slices by adding them to the supplied list.
        /// </summary>
        /// <param name="list"></param>
        public void AddAllActiveSlices(List<Slice> list)
        {
            // Appends without clearing the list. The order is back to front, with the last slice
            // drawn on top.
            list.AddRange(_activeSlices);
        }
        
        /// <summary>
        /// Returns the first active slice with this name, or null if none matches.
        /// </summary>
        public Slice GetActiveSlice(string sliceName)
        {
            for (int i = 0; i < _activeSlices.Count; i++)
            {
                if (_activeSlices[i].SliceName == sliceName)
                {
                    return _activeSlices[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Activates a cached slice, or instantaites a new one if it does not exist in the cache already.
        /// </summary>
        public void ShowSlice<T>(Slice slice, Transition transition, NavigationContext navigationContext = null, Action onTransitionDone = null) where T : Slice
        {
            // When the slice is fetched its initial values must be set already.
            GetSlice<T>(slice, sliceInstance => 
            {
                // Must be added before SendToFront, which refuses slices that are not in
                // _activeSlices.
                _activeSlices.Add(sliceInstance);
                // A failure in context setup or PrepareShow is only logged, so the slice is still
                // brought to front and transitioned.
                try
                {
                    sliceInstance.SetNavigationContext(navigationContext);
                    sliceInstance.PrepareShow();
                }
                catch (Exception ex)
                {
                    Log.UI.LogException(ex);
                }

                SendToFront(sliceInstance);

                // onTransitionDone runs before Show, so callers act before the slice's own Show
                // hooks.
                DoSliceTransition(sliceInstance, transition, ()=>
                {
                    if(onTransitionDone != null)
                        onTransitionDone.Invoke();

                    sliceInstance.Show();
                });
            });
        }

        /// <summary>
        /// Closes the given slice.
        /// </summary>
        public void HideSlice(Slice slice, Transition transition, Action onClosed = null)
        {
            // onClosed still runs for a null slice, so callers waiting on it are not left hanging.
            if(slice == null)
            {
                Log.UI.LogWarningFormat("Trying to close null slice");
                if(onClosed != null)
                    onClosed.Invoke();

                return;
            }

            // The Close flag must be set before the slice is stored in the cache.
            slice.PrepareHide();
            // Removed before the transition so it stops getting UpdateSlice and reordering.
            // Remaining slices keep their positions and depths until the next reorder.
            _activeSlices.Remove(slice);

            // The closing transition Onclosed is given a Lambda, that way we can cache the slice after the transition is done.
            DoSliceTransition(slice, transition, ()=>
            {
                slice.Hide();

                // Handle cache.
                if(slice.Cache == Slice.CacheType.Cached)
                {
                    // We have to reset its position regardless.
                    slice.gameObject.SetActive(false);
                    // UpdateRendering moved the slice along x, so a reused instance must start at
                    // the root's origin.
                    slice.transform.localPosition = Vector3.zero;
                    slice.transform.localScale = Vector3.one;
                    slice.transform.localRotation = Quaternion.identity;
                    _sliceCache.Add(slice);
                }
                else
                {
                    // Only uncached slices get Cleanup here. ClearSliceCache destroys cached ones
                    // without calling Cleanup.
                    slice.Cleanup();
                    Destroy(slice.gameObject);
                }

                // The view has fully closed.
                if(onClosed != null)
                    onClosed.Invoke();
            });
        }

        /// <summary>
        /// Clears the cache and destroys the cached objects.
        /// </summary>
        public void ClearSliceCache()
        {
            foreach(var slice in _sliceCache)
            {
                Destroy(slice.gameObject);
            }
            _sliceCache.Clear();
        }

        /// <summary>
        /// Updates the supplied slices context if it's an active slice.
        /// </summary>
        public void UpdateSliceNavigationContext(Slice slice, NavigationContext context)
        {
            if(!_activeSlices.Contains(slice))
            {
                Log.UI.LogErrorFormat("Attempting to update the context of a non active slice is not allowed.");
                return;
            }
            // The ref to _activeSlices is the same as the one in here, no need to set it.
            slice.SetNavigationContext(context);
            slice.UpdateContext();
        }

        /// <summary>
        /// Works in the same way as <see cref="UpdateSliceNavigationContext"/> except it invokes a different method in the Slice.
        /// </summary>
        public void ViewFullyShown(string sliceName, NavigationContext context)
        {
            // If several active slices share the name, the first one is used.
            Slice targetSlice = _activeSlices.Find(s => s.SliceName == sliceName);
            if(targetSlice == null)
            {
                Log.UI.LogErrorFormat("Attempting to inform slice is fully shown, but the slice is not active.");
                return;
            }

            targetSlice.SetNavigationContext(context);
            targetSlice.ViewFullyShown();
        }

        public void SendToBack(Slice slice)
        {
            if(!_activeSlices.Contains(slice))
            {
                Log.UI.LogErrorFormat(slice.gameObject, "Unable to perform SendToBack on slice: {0} because the slice is not active.", slice.SliceName);
                return;
            }
            PutInSpot(slice, 0);
        }

        public void SendToFront(Slice slice)
        {
            if(!_activeSlices.Contains(slice))
            {
                Log.UI.LogErrorFormat(slice.gameObject, "Unable to perform SendToFront on slice: {0} because the slice is not active.", slice.SliceName);
                return;
            }
            // The last index is the front: it gets the highest camera depths.
            PutInSpot(slice, _activeSlices.Count - 1);
        }

        public void PutBehindOf(Slice slice, Slice otherSlice)
        {
            if(!_activeSlices.Contains(slice))
            {
                Log.UI.LogErrorFormat(slice.gameObject, "Unable to perform PutBehindOf on slice: {0} because the slice is not active.", slice.SliceName);
                return;
            }

            if (!_activeSlices.Contains(otherSlice))
            {
                Log.UI.LogErrorFormat(otherSlice.gameObject, "Unable to perform PutBehindOf on slice: {0} because the slice is not active.", otherSlice.SliceName);
                return;
            }

            // Does nothing when the slice is already directly behind. The insert index is looked
            // up after removal because removing can shift otherSlice. For example, [A, B, C] with
            // C put behind A becomes [C, A, B].
            if (_activeSlices.IndexOf(slice) != _activeSlices.IndexOf(otherSlice) - 1)
            {
                _activeSlices.Remove(slice);
                _activeSlices.Insert(_activeSlices.IndexOf(otherSlice), slice);
                UpdateRendering();
            }
        }

        public void PutInFrontOf(Slice slice, Slice otherSlice)
        {
            if (!_activeSlices.Contains(slice))
            {
                Log.UI.LogErrorFormat(slice.gameObject, "Unable to perform SendToFront on slice: {0} because the slice is not active.", slice.SliceName);
                return;
            }

            if (!_activeSlices.Contains(otherSlice))
            {
                Log.UI.LogErrorFormat(otherSlice.gameObject, "Unable to perform SendToFront on slice: {0} because the slice is not active.", otherSlice.SliceName);
                return;
            }

            if (_activeSlices.IndexOf(slice) != _activeSlices.IndexOf(otherSlice) + 1)
            {
                _activeSlices.Remove(slice);
                // For example, [A, B, C] with A put in front of C: removing A gives [B, C], and
                // inserting at 2 gives [B, C, A].
                _activeSlices.Insert(_activeSlices.IndexOf(otherSlice) + 1, slice);
                UpdateRendering();
            }
        }

        private void PutInSpot(Slice slice, int spot)
        {
            if (!_activeSlices.Contains(slice))
            {
                Log.UI.LogErrorFormat(slice.gameObject, "Unable to perform PutInSpot on slice: {0} because the slice is not active.", slice.SliceName);
                return;
            }

            if (_activeSlices.IndexOf(slice) != spot)
            {
                // The clamp uses the count before removal. With 3 slices and spot 2, removal
                // leaves 2 slices and Insert(2) appends at the end.
                int s = Mathf.Clamp(spot, 0, _activeSlices.Count - 1);
                _activeSlices.Remove(slice);
                _activeSlices.Insert(s, slice);
            }

            // This runs even when the slice is already in place, so a newly added slice still gets
            // its position and depths.
            UpdateRendering();
        }

        /// <summary>
        /// Each slice sits at x = index * offset, and camera depths accumulate. For example,
        /// starting at 10 with slices of 2 and 1 cameras, the first gets 10 and 11, and the second
        /// sits at x 5000 with depth 12.
        /// </summary>
        private void UpdateRendering()
        {
            // 0 and 1 have always been quite risky. That is why we offset a bit.
            int renderingDepth = _renderingDepthStartAt;
            for (int i = 0; i < _activeSlices.Count; ++i)
            {
                _activeSlices[i].transform.localPosition = new Vector3(i * _offsetBetweenSlices, 0, 0);
                _activeSlices[i].SetRenderingDepth(renderingDepth);
                renderingDepth += _activeSlices[i].CameraCount;
            }
        }

        /// <summary>
        /// Returns a Slice from cached objects otherwise instantiates it based on the Slice prefab supplied.
        /// The supplied instance will automatically disable itself in this method.
        /// </summary>
        private void GetSlice<T>(Slice slice, Action<T> onDone) where T : Slice
        {
            // Cache hits are matched by SliceName, not by prefab.
            if (!_sliceCache.Exists(s => s.SliceName == slice.SliceName))
            {
                T sliceInstance = GameObject.Instantiate(slice) as T;
                // worldPositionStays false keeps the prefab's local transform under the root.
                sliceInstance.transform.SetParent(_sliceRoot, false);
                // Identifiers only grow and are only handed to new instances.
                sliceInstance.SetIdentifier(_sliceIdentifier++);
                // Initialize runs once per instance. Reuse from the cache skips it.
                sliceInstance.Initialize();
                onDone.Invoke(sliceInstance);
            }
            else
            {
                // Searching from the end reuses the most recently cached instance first.
                for (int i = _sliceCache.Count - 1; i >= 0; i--)
                {
                    if (_sliceCache[i].SliceName == slice.SliceName)
                    {
                        T slicePresent = _sliceCache[i] as T;
                        _sliceCache.RemoveAt(i);
                        slicePresent.transform.SetParent(_sliceRoot, false);
                        // Reactivated before onDone, so PrepareShow runs on an active object.
                        slicePresent.gameObject.SetActive(true);
                        onDone.Invoke(slicePresent);
                        break;
                    }
                }
            }
        }

        private void DoSliceTransition(Slice slice, Transition transition, Action onDone)
        {
            // Only one transition per slice is tracked. Any running one is stopped and dropped
            // before the new one starts.
            if(_activeTransitions.ContainsKey(slice))
            {
                _activeTransitions[slice].StopTransition();
                _activeTransitions.Remove(slice);
            }

            if(transition == null)
            {
                // Without a transition, onDone runs synchronously before this method returns.
                onDone();
                
                return;
            }

            _activeTransitions.Add(slice, transition);
            AnimationTargets animationTargets = slice.GetAnimationTargets();
            transition.OnDone += () => 
            {
                // The entry is removed and the targets are reset before onDone, so completion
                // callbacks see reset targets and can start a new transition.
                _activeTransitions.Remove(slice);
                animationTargets.ResetAnimationTargets();
                onDone();
            };

            transition.Initialize(animationTargets);
            transition.StartTransition();
        }

        private void Update()
        {
            // Runs back to front every frame. Hidden slices are already out of the list, so they
            // no longer update.
            for (int i = 0; i < _activeSlices.Count; i++)
            {
                var current = _activeSlices[i];

                current.UpdateSlice();
            }
        }
    }
}

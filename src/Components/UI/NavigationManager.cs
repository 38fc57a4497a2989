using System;
using System.Collections;
using System.Collections.Generic;
using NORLAFEN.Components.Logging;
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    /// <summary>
    /// Moves between views and keeps their history. Going to a view hides the shown slices that the view does not
    /// hold (a popup leaves those of the view under it shown: what runs on them goes on), shows the view's other
    /// slices (the ones shown already get the new context) in the view's order, and once every transition is done
    /// tells the view's slices that the view is fully shown. Navigations run one at a time.
    /// </summary>
    public class NavigationManager
    {
        private readonly SliceManager _sliceManager;
        private readonly MonoBehaviour _coroutineRunner;
        private readonly List<NavigationContext> _history = new List<NavigationContext>();
        private readonly Queue<(NavigationContext context, List<ViewConfig> shown)> _requests = new Queue<(NavigationContext, List<ViewConfig>)>();
        private List<ViewConfig> _shownViews = new List<ViewConfig>();
        private bool _isNavigating;

        public NavigationManager(SliceManager sliceManager, MonoBehaviour coroutineRunner)
        {
            _sliceManager = sliceManager;
            _coroutineRunner = coroutineRunner;
        }

        public ViewConfig CurrentView => _history.Count > 0 ? _history[_history.Count - 1].View : null;

        public bool IsReadyForNavigation => !_isNavigating;

        public void NavigateTo(ViewConfig view)
        {
            NavigateTo(new NavigationContext(view));
        }

        public void NavigateTo(NavigationContext context)
        {
            _history.Add(context);
            Request(context);
        }

        public void GoBack()
        {
            if (_history.Count < 2)
            {
                Log.UI.LogWarningFormat("GoBack ignored: there is no previous view.");
                return;
            }
            _history.RemoveAt(_history.Count - 1);
            Request(_history[_history.Count - 1]);
        }

        /// <summary>Forgets the views before the current one.</summary>
        public void ClearNavigationHistory()
        {
            _history.RemoveRange(0, Math.Max(0, _history.Count - 1));
        }

        /// <summary>Forgets every view and hides every slice.</summary>
        public void ClearAll()
        {
            _history.Clear();
            Request(null);
        }

        /// <summary>Queues the navigation to the context with the views it leaves shown: its own and, under a popup, the one under it.</summary>
        private void Request(NavigationContext context)
        {
            var shown = new List<ViewConfig>();
            for (int i = _history.Count - 1; context != null && i >= 0; i--)
            {
                shown.Add(_history[i].View);
                if (_history[i].View == null || !_history[i].View.IsPopup)
                {
                    break;
                }
            }
            _requests.Enqueue((context, shown));
            if (!_isNavigating)
            {
                _coroutineRunner.StartCoroutine(DoRequests());
            }
        }

        private IEnumerator DoRequests()
        {
            _isNavigating = true;
            while (_requests.Count > 0)
            {
                var (context, shown) = _requests.Dequeue();
                yield return DoNavigate(context, shown);
            }
            _isNavigating = false;
        }

        private IEnumerator DoNavigate(NavigationContext context, List<ViewConfig> shownViews)
        {
            ViewConfig view = context?.View;
            TransitionConfig showConfig = view != null ? view.TransitionConfig : null;
            if (showConfig != null && showConfig.Offset > 0f)
            {
                yield return new WaitForSeconds(showConfig.Offset);
            }

            int pendingTransitions = 0;
            var shownSlices = new List<Slice>();
            _sliceManager.AddAllActiveSlices(shownSlices);
            foreach (var slice in shownSlices)
            {
                Predicate<ViewConfig> holdsSlice = shown => shown != null && shown.Slices.Exists(s => s.SliceName == slice.SliceName);
                if (!shownViews.Exists(holdsSlice))
                {
                    // A slice goes with the transition of the view that showed it (under a popup, the view under it).
                    ViewConfig holder = _shownViews.Find(holdsSlice);
                    TransitionConfig hideConfig = holder != null ? holder.TransitionConfig : null;
                    pendingTransitions++;
                    _sliceManager.HideSlice(slice, hideConfig != null ? hideConfig.GetHideTransition() : null, () => pendingTransitions--);
                }
            }

            var viewSlices = view != null ? view.Slices : new List<Slice>();
            foreach (var prefab in viewSlices)
            {
                var slice = _sliceManager.GetActiveSlice(prefab.SliceName);
                if (slice == null)
                {
                    pendingTransitions++;
                    _sliceManager.ShowSlice<Slice>(prefab, showConfig != null ? showConfig.GetShowTransition() : null, context, () => pendingTransitions--);
                }
                else
                {
                    _sliceManager.UpdateSliceNavigationContext(slice, context);
                    _sliceManager.SendToFront(slice);
                }
            }
            _shownViews = shownViews;

            while (pendingTransitions > 0)
            {
                yield return null;
            }
            foreach (var prefab in viewSlices)
            {
                _sliceManager.ViewFullyShown(prefab.SliceName, context);
            }
        }
    }
}

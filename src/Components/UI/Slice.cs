/*
 * Holds a view prefab's name, cache mode, runtime identifier, navigation context, animation
 * targets and cameras, and exposes lifecycle methods that each raise a matching Action. Components
 * on the same object, such as SliceEventTrigger, subscribe to those Actions. SliceManager drives
 * the order: Initialize once after instantiation, PrepareShow before and Show after the show
 * transition, UpdateSlice every frame while active, PrepareHide before and Hide after the hide
 * transition, and Cleanup only before destroying an uncached slice. The lifecycle methods are
 * virtual, so an override that skips the base call will not raise its Action.
 */
using System;
using System.Collections.Generic;
using NORLAFEN.Components.Utilities.Attributes;
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    /// <summary>
    /// A Slice is a Unity Prefab which contains all the assets that defines a single View inside the game.
    /// It is responsible to initialize all the Views assets.
    /// </summary>
    public class Slice : MonoBehaviour
    {
        public Action OnInitialize;
        public Action OnPrepareShow;
        public Action OnShow;
        public Action OnUpdateContext;
        public Action OnViewFullyShown;
        public Action OnUpdateSlice;
        public Action OnPrepareHide;
        public Action OnHide;
        public Action OnCleanup;

        /// <summary>
        /// On hide, SliceManager deactivates Cached slices, resets their transform and keeps them
        /// for reuse; it cleans up and destroys Uncached ones.
        /// </summary>
        public enum CacheType
        {
            Uncached = 0,
            Cached = 1
        };

        [SerializeField]
        private string _sliceName;

        [SerializeField]
        private CacheType _cacheType;

        [InspectorReadOnly, SerializeField, Tooltip("The AnimationTarget reference should be fetched automatically. It's intended to reference the child AnimationTargets for this slice.")]
        private AnimationTargets _animationTargets;

        /// <summary>
        /// Set by SliceManager from an incrementing counter at instantiation, so a slice reused
        /// from the cache keeps the identifier it first received.
        /// </summary>
        private int _identifier;
        protected NavigationContext _navigationContext;

        [InspectorReadOnly, SerializeField, Tooltip("The CameraList should be populated automatically. It is intended to fecth the cameras under the Cameras child and store them based on the child order in this list.")]
        private List<Camera> _cameraList = new List<Camera>();

        public string SliceName
        {
            get { return _sliceName; }
        }

        public CacheType Cache
        {
            get { return _cacheType; }
        }

        public int Identifier
        {
            get { return _identifier; }
        }

        public int CameraCount
        {
            get { return _cameraList.Count; }
        }

        public void SetIdentifier(int identifier)
        {
            _identifier = identifier;
        }

        /// <summary>
        /// A null context is rejected with a warning, so the previously set context stays in place.
        /// </summary>
        public void SetNavigationContext(NavigationContext navigationContext)
        {
            if (navigationContext != null)
                _navigationContext = navigationContext;
            else
                Logging.Log.UI.LogWarningFormat("Slice {0} got a null NavigationContext parsed in.", SliceName);
        }

        public NavigationContext NavigationContext
        {
            get { return _navigationContext; }
        }

        /// <summary>
        /// Gives the cameras consecutive depths in list order, e.g. three cameras with
        /// firstCameraDepth 10 get 10, 11 and 12. SliceManager then starts the next slice at 13 by
        /// adding CameraCount.
        /// </summary>
        public void SetRenderingDepth(int firstCameraDepth)
        {
            for (int i = 0; i < _cameraList.Count; ++i)
                _cameraList[i].depth = firstCameraDepth + i;
        }

        public AnimationTargets GetAnimationTargets()
        {
            return _animationTargets;
        }

        /// <summary>
        /// Each lifecycle method invokes its Action only when a handler is attached, since invoking
        /// a null delegate would throw.
        /// </summary>
        public virtual void Initialize()
        {
            if(OnInitialize != null)
                OnInitialize.Invoke();
        }

        public virtual void PrepareShow()
        {
            if (OnPrepareShow != null)
                OnPrepareShow.Invoke();
        }

        public virtual void Show()
        {
            if(OnShow != null)
                OnShow.Invoke();
        }

        public virtual void UpdateContext()
        {
            if(OnUpdateContext != null)
                OnUpdateContext.Invoke();
        }

        public virtual void ViewFullyShown()
        {
            if(OnViewFullyShown != null)
                OnViewFullyShown.Invoke();
        }

        public virtual void UpdateSlice()
        {
            if(OnUpdateSlice != null)
                OnUpdateSlice.Invoke();
        }

        public virtual void PrepareHide()
        {
            if(OnPrepareHide != null)
                OnPrepareHide.Invoke();
        }

        public virtual void Hide()
        {
            if(OnHide != null)
                OnHide.Invoke();
        }

        public virtual void Cleanup()
        {
            if(OnCleanup != null)
                OnCleanup.Invoke();
        }

        public override string ToString()
        {
            return string.Format(@"[Slice (ID:{0}, Name:{1}, CacheType:{2})]", _identifier, _sliceName, _cacheType);
        }
    }
}

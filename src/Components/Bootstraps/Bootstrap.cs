using System.Collections;
using System.Collections.Generic;
using NORLAFEN.Components.Logging;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Components.Bootstraps
{
    /// <summary>
    /// Brings the game up: initialises its items once, then refreshes them in order, each one after the previous
    /// item's OnSuccess; an item's OnError stops the refresh and raises OnError with its message. With
    /// EnableAutomaticRefreshEvents on, the game refreshes again when it comes back from the background.
    /// </summary>
    public class Bootstrap : SingletonMonoBehaviour<Bootstrap>, ICoroutineHandler
    {
        [SerializeField]
        private List<BootstrapItem> _items = new List<BootstrapItem>();

        [SerializeField]
        private bool _refreshOnStart = true;

        public UnityEventString OnError;

        private bool _isInitialized;
        private int _currentIndex = -1;
        private bool _isHardRefresh;

        public bool IsRefreshing { get; private set; }

        public bool EnableAutomaticRefreshEvents { get; set; } = true;

        void ICoroutineHandler.StartCoroutine(IEnumerator coroutine)
        {
            StartCoroutine(coroutine);
        }

        public T GetBootstrapItem<T>() where T : BootstrapItem
        {
            foreach (var item in _items)
            {
                if (item is T found)
                {
                    return found;
                }
            }
            return null;
        }

        private void Start()
        {
            if (_refreshOnStart)
            {
                Refresh(true);
            }
        }

        private void Initialize()
        {
            if (_isInitialized)
            {
                return;
            }
            _isInitialized = true;
            foreach (var item in _items)
            {
                item.OnSuccess.AddListener(Item_OnSuccess);
                item.OnError.AddListener(Item_OnError);
                item.Initialize(this);
            }
        }

        public void Refresh(bool isHardRefresh)
        {
            if (IsRefreshing)
            {
                Log.Bootstrap.LogWarningFormat("Refresh requested while refreshing, ignored");
                return;
            }
            Initialize();
            Log.Bootstrap.LogFormat("Refresh started (hard={0})", isHardRefresh);
            IsRefreshing = true;
            _isHardRefresh = isHardRefresh;
            _currentIndex = -1;
            RefreshNext();
        }

        private void RefreshNext()
        {
            _currentIndex++;
            if (_currentIndex >= _items.Count)
            {
                IsRefreshing = false;
                Log.Bootstrap.LogFormat("Refresh done");
                return;
            }
            var item = _items[_currentIndex];
            Log.Bootstrap.LogFormat("Refreshing {0}", item.GetType().Name);
            item.Refresh(_isHardRefresh);
        }

        private void Item_OnSuccess(BootstrapItem item)
        {
            if (IsRefreshing && _currentIndex < _items.Count && _items[_currentIndex] == item)
            {
                RefreshNext();
            }
        }

        private void Item_OnError(BootstrapItem item, string message)
        {
            if (!IsRefreshing || _currentIndex >= _items.Count || _items[_currentIndex] != item)
            {
                return;
            }
            IsRefreshing = false;
            Log.Bootstrap.LogErrorFormat("{0} failed: {1}", item.GetType().Name, message);
            OnError.Invoke(message);
        }

        private void OnApplicationPause(bool isPaused)
        {
            if (!isPaused && EnableAutomaticRefreshEvents && !IsRefreshing)
            {
                Refresh(false);
            }
        }
    }
}

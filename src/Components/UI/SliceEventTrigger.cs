/*
 * Lets designers attach UnityEvent callbacks to a Slice's lifecycle stages in the Inspector. In
 * Awake it subscribes one handler per stage to the sibling Slice's Actions. Each handler calls
 * Execute with its stage ID, which invokes every Entry with that ID in list order. Entry and
 * TriggerEvent are serializable wrappers so the list can be edited in the Inspector.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Components.UI
{
    /// <summary>
    /// Guarantees that GetComponent&lt;Slice&gt; in Awake finds a Slice to subscribe to.
    /// </summary>
    [RequireComponent(typeof(Slice))]
    public class SliceEventTrigger : MonoBehaviour 
    {
        [SerializeField]
        private List<Entry> _delegates;

        /// <summary>
        /// Created lazily so Execute never iterates a null list; the setter can replace the list
        /// entirely.
        /// </summary>
        public List<Entry> Triggers
        {
            get
            {
                if (_delegates == null)
                    _delegates = new List<Entry>();

                return _delegates;
            }
            set { _delegates = value; }
        }

        /// <summary>
        /// OnUpdateSlice gets no handler here, so per-frame updates never reach the entries.
        /// </summary>
        private void Awake()
        {
            Slice slice = GetComponent<Slice>();
            slice.OnInitialize += HandleInitialize;
            slice.OnPrepareShow += HandleOnPrepareShow;
            slice.OnShow += HandleOnShow;
            slice.OnUpdateContext += HandleOnUpdateContext;
            slice.OnViewFullyShown += HandleOnViewFullyShown;
            slice.OnPrepareHide += HandleOnPrepareHide;
            slice.OnHide += HandleOnHide;
            slice.OnCleanup += HandleOnCleanup;
        }

        private void Execute(SliceEventTriggerType id)
        {
            // Entries with a null Callback are skipped, and several entries with the same EventID
            // each fire.
            for (int i = 0, imax = Triggers.Count; i < imax; ++i)
            {
                Entry ent = Triggers[i];
                if (ent.EventID == id && ent.Callback != null)
                    ent.Callback.Invoke();
            }
        }

        private void HandleInitialize()
        {
            Execute(SliceEventTriggerType.OnInitialize);
        }

        private void HandleOnPrepareShow()
        {
            Execute(SliceEventTriggerType.OnPrepareShow);
        }

        /// <summary>
        /// Show maps to OnShown and Hide maps to OnHidden, unlike the other stages, whose enum
        /// names match the Slice Actions.
        /// </summary>
        private void HandleOnShow()
        {
            Execute(SliceEventTriggerType.OnShown);
        }

        private void HandleOnUpdateContext()
        {
            Execute(SliceEventTriggerType.OnUpdateContext);
        }

        private void HandleOnViewFullyShown()
        {
            Execute(SliceEventTriggerType.OnViewFullyShown);
        }

        private void HandleOnPrepareHide()
        {
            Execute(SliceEventTriggerType.OnPrepareHide);
        }

        private void HandleOnHide()
        {
            Execute(SliceEventTriggerType.OnHidden);
        }

        private void HandleOnCleanup()
        {
            Execute(SliceEventTriggerType.OnCleanup);
        }
    }

    [Serializable]
    public class TriggerEvent : UnityEvent
    {

    }

    /// <summary>
    /// The Entry and TriggerEvent exist just so that Unity Editor can show this on the inspector.
    /// Please don't use them if you don't have to.
    /// </summary>
    [Serializable]
    public class Entry
    {
        public SliceEventTriggerType EventID;
        public TriggerEvent Callback = new TriggerEvent();
    }
}

/*
 * Shows the total stars of the current map's progress, rewriting the text on enable, whenever the
 * map-changed event channel fires, and on prepare-show, every slice update and full show.
 * Listening to the event channel is tied to enable and disable, the slice subscriptions to Awake
 * and OnDestroy.
 */
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using TMPro;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class TotalStarsTextUI : MonoBehaviour
	{ 
        [SerializeField] Slice _slice;
        [SerializeField] EventChannel _onMapChangedEvent = default;
        [SerializeField] MapSystem _mapSystem = default;

        [SerializeField] TextMeshProUGUI _text = default;

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _slice.OnUpdateSlice += Slice_OnUpdateSlice;
            _slice.OnViewFullyShown += Slice_OnViewFullyShown;
        }

        private void OnEnable()
        {
            _onMapChangedEvent.AddListener(OnMapChangedEvent);
            // Called right away so the text is correct before the first event arrives.
            OnMapChangedEvent();
        }

        private void OnDisable()
        {
            _onMapChangedEvent.RemoveListener(OnMapChangedEvent);
        }

        private void OnDestroy()
        {
            _slice.OnPrepareShow -= Slice_OnPrepareShow;
            _slice.OnUpdateSlice -= Slice_OnUpdateSlice;
            _slice.OnViewFullyShown -= Slice_OnViewFullyShown;
        }

        private void Slice_OnPrepareShow()
        {
            OnMapChangedEvent();
        }
        private void Slice_OnUpdateSlice()
        {
            OnMapChangedEvent();
        }
        private void Slice_OnViewFullyShown()
        { 
            OnMapChangedEvent();
        }
        
        private void OnMapChangedEvent()
        {
            _text.SetText(_mapSystem.CurrentMapProgress.TotalStars.ToString());
        }
    }
}

/*
 * Shows a slider for how far the main character has moved through a non-endless level, based on
 * its z position. Until every chunk is spawned, the position is divided by the section's estimated
 * length; after that, the slider eases toward the ratio to the last chunk's position.
 */
namespace NORLAFEN.Venus
{
    using Components.UI;
    using UnityEngine;

    public class RunCharacterDistanceUI : MonoBehaviour
    {
        [SerializeField]
        private Slice _slice = null;

        [Header("Systems")]
        [SerializeField]
        private MapSystem _mapSystem = null;

        [SerializeField]
        private MainCharacterSystem _mainCharacterSystem = null;

        [SerializeField]
        private RepeatingLevelGeneratorSystem _levelGeneration = null;

        [Header("Controls")]
        [SerializeField]
        private GameObject _distanceProgressElements = null;

        [SerializeField]
        private UnityEngine.UI.Slider _distanceSlider = null;

        private float _sectionDataDistanceEstimate;

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _slice.OnPrepareHide += Slice_OnPrepareHide;
        }

        private void Slice_OnPrepareShow()
        {
            if(_mapSystem.CurrentLevelConfig.IsEndless)
            {
                _distanceProgressElements.SetActive(false);
                return;
            }

           // The update handler is subscribed only for non-endless levels. The hide handler
           // removes it, which does nothing if it was never added.
           _slice.OnUpdateSlice += Slice_OnUpdateSlice;
           _sectionDataDistanceEstimate = _mapSystem.CurrentLevelConfig.Section.GetEstimatedLength();

            _distanceSlider.normalizedValue = 0f;
        }

        private void Slice_OnUpdateSlice()
        {
            float currentDistance = _mainCharacterSystem.MainCharacter.transform.position.z;
            if (_levelGeneration.DidSpawnAllChunks)
            {
                float chunkDistance = currentDistance / _levelGeneration.GetLastChunkPosition().z;
                // The ratio is also the interpolation factor: with the slider at 0.4 and a ratio
                // of 0.5, the new value is 0.4 + 0.1 * 0.5 = 0.45, so the slider closes in faster
                // near the end.
                _distanceSlider.normalizedValue = Mathf.Lerp(_distanceSlider.normalizedValue, chunkDistance, chunkDistance);
            }
            else
            {
                _distanceSlider.normalizedValue = currentDistance / _sectionDataDistanceEstimate;
            }
        }

        private void Slice_OnPrepareHide()
        {
            _slice.OnUpdateSlice -= Slice_OnUpdateSlice;
        }
    }
}

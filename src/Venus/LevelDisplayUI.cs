/*
 * Drives one level node on the 3D map. Build stores the LevelInfo and decides once whether the
 * node is a bonus level. Refresh updates the stars, label, collider and locked, latest or unlocked
 * visuals. The press handlers, called by the interaction code, scale the node and navigate to the
 * play view.
 */
using TMPro;
using UnityEngine;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
    public class LevelDisplayUI : MonoBehaviour
    {
        [SerializeField, Header("Controls")]
        private TextMeshPro _numberLabel;
        [SerializeField]
        private Collider _collider;
        [SerializeField]
        private Transform[] _scaleTargets;
        [SerializeField]
        private GameObject _lockedState;
        [SerializeField]
        private GameObject _unlockedState;
        [SerializeField]
        private GameObject _latestState;
        [SerializeField]
        private ViewConfig _playLevelView;
        [SerializeField]
        private GameObject[] _stars;
        [SerializeField]
        private UIAudioSystem _UIAudioSystem;
        
        [Header("Config")]
        private Vector3 _pressedScale = new Vector3(0.8f, 0.8f, 0.8f);

        bool _isBonusLevel;

        public LevelInfo LevelInfo { get; private set; }

        /// <summary>
        /// Called when the map progression populates with level info.
        /// </summary>
        public void Build(LevelInfo levelInfo)
        {
            LevelInfo = levelInfo;
            // A bonus level is one that requires stars. This flag is set only in Build, so Refresh
            // keeps the value taken from the first LevelInfo.
            _isBonusLevel = LevelInfo.Config.RequiredStars > 0;

            Refresh(LevelInfo);
            // Sets the node's world rotation equal to its parent's, so it keeps the parent's
            // orientation whatever rotation it had before.
            transform.rotation = transform.parent.rotation;
        }

        public void SelectAndPlay()
        {
            // This check covers only bonus levels; a locked regular level is kept from ray-cast
            // presses by the collider that Refresh disables.
            if (_isBonusLevel && LevelInfo.Locked)
            {
                return;
            }

            _UIAudioSystem.PlayNormalClick();

            // The play view receives the level through a PlayLevelContext stored on the navigation
            // context.
            var context = new NavigationContext(_playLevelView);
            context.Set(new PlayLevelContext
            {
                LevelInfo = LevelInfo
            });
            UIManager.Instance.NavigationManager.NavigateTo(context);
        }

        public void ShowPressedState()
        {
            foreach (var t in _scaleTargets)
            {
                t.localScale = _pressedScale;
            }
        }

        public void ShowNormalState()
        {
            foreach (var t in _scaleTargets)
            {
                t.localScale = Vector3.one;
            }
        }

        /// <summary>
        /// Called when a level is completed.
        /// </summary>
        public void Refresh(LevelInfo levelInfo)
        {
            LevelInfo = levelInfo;

            // Star objects are shown in order up to the earned count; for example, 2 stars on a
            // row of 3 activates indices 0 and 1.
            for (var i = 0; i < _stars.Length; ++i)
            {
                _stars[i].SetActive(i < LevelInfo.Stars);
            }

            if (_isBonusLevel)
            {
                _numberLabel.SetText(LevelInfo.Config.RequiredStars.ToString());
            }
            else
            {
                // Regular levels show a 1-based number, so LevelIndex 0 displays as 1.
                _numberLabel.SetText((levelInfo.LevelIndex+1).ToString());
            }


            _collider.enabled = !LevelInfo.Locked;

            // Exactly one of the three state objects ends up active: locked, latest (unlocked with
            // no stars yet), or unlocked with stars.
            var shouldDisplayAsLatest = !LevelInfo.Locked && LevelInfo.Stars == 0;

            _lockedState.SetActive(LevelInfo.Locked);

            _latestState.SetActive(shouldDisplayAsLatest);
            
            _unlockedState.SetActive(!shouldDisplayAsLatest && !levelInfo.Locked);
        }
    }
}

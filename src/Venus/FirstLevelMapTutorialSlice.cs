/*
 * Shows the first-level tutorial elements only while the select-first-level step is Started,
 * checked each time the slice prepares to show. Clicking the first-level button opens the
 * play-level view for the first normal level of the current map, then completes the step.
 */
using NORLAFEN.Components.UI;
using NORLAFEN.Components.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class FirstLevelMapTutorialSlice : MonoBehaviour
    {
        [Header("Systems")]
        [SerializeField] private AccountSystem _accountSystem = null;
        [SerializeField] private MapSystem _mapSystem = null;

        [SerializeField] private ViewConfig _playLevelView = null;

        [Header("Controls")]
        [SerializeField] private Slice _slice = null;
        [SerializeField] private NORLAFENButton _firstLevelButton = null;
        [SerializeField] private GameObject[] _tutorialActiveRoots = null;

        private const TutorialStep kTutorialStep = TutorialStep.SelectFirstLevel;

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _firstLevelButton.OnClick.AddListener(Button_OnClick);
        }

        private void Slice_OnPrepareShow()
        {
            bool tutorialActivated = _accountSystem.Get.GetTutorialState(TutorialStep.SelectFirstLevel) == TutorialStepState.Started;
            foreach(var activeRoot in _tutorialActiveRoots)
            {
                activeRoot.SetActive(tutorialActivated);
            }
        }

        private void Button_OnClick()
        {
            // The list must hold at least one normal level, since index 0 is read without a check.
            List<LevelInfo> tutorialNormalLevels = _mapSystem.GetCurrentMapLevels(LevelType.Normal);

            var navContext = new NavigationContext(_playLevelView);
            navContext.Set(new PlayLevelContext() {LevelInfo = tutorialNormalLevels[0]});

            SingletonMonoBehaviour<UIManager>.Instance.NavigationManager.NavigateTo(navContext);
            // Navigation comes before completion, so if NavigateTo throws, the step stays Started.
            _accountSystem.CompleteTutorialStep(TutorialStep.SelectFirstLevel);
        }
    }
}

/*
 * Builds a scrollable list of the player's owned characters each time its slice is about to show,
 * marks the account's selected character, and writes any new choice back to the account system.
 * Slice events drive the cycle: prepare-show creates one toggle display per character and ensures
 * a PlayLevelContext exists, show scrolls the selected one into view, and prepare-hide destroys
 * them all. The display list is the state shared by these handlers and the toggle callback.
 */
using System.Collections.Generic;
using NORLAFEN.Components.UI;
using UnityEngine;
using UnityEngine.UI;

namespace NORLAFEN.Venus
{
    public class CharacterSelectionUI : MonoBehaviour
    {
        [SerializeField] Slice _slice;

        [Header("Systems")]
        [SerializeField] AccountSystem _accountSystem = default;
        [SerializeField] CharacterInventorySystem _characterInventorySystem = default;
        [SerializeField] MapSystem _mapSystem = default;

        [Header("Prefabs")]
        [SerializeField] CharacterSelectionDisplayUI _characterDisplayPrefab = default;

        [Header("Controls")]
        [SerializeField] ScrollRect _scrollRect = default;
        [SerializeField] RectTransform _scrollViewContent = default;
        [SerializeField] ToggleGroup _toggleGroup = default;

        /// <summary>
        /// Filled on prepare-show and emptied on prepare-hide, so each showing starts from an empty
        /// list instead of adding to the previous showing's displays.
        /// </summary>
        private List<CharacterSelectionDisplayUI> _characterDisplays = new List<CharacterSelectionDisplayUI>();

        private void Awake()
        {
            _slice.OnPrepareShow += Slice_OnPrepareShow;
            _slice.OnShow += Slice_OnShow;
            _slice.OnPrepareHide += Slice_OnPrepareHide;
        }

        private void Slice_OnPrepareShow()
        {
            // Later screens read the level to play from the navigation context; when none was
            // passed in, the map system's current level is stored as the default.
            if (!_slice.NavigationContext.TryGet<PlayLevelContext>(out PlayLevelContext playLevelContext))
            {
                playLevelContext = new PlayLevelContext()
                {
                    LevelInfo = _mapSystem.CurrentLevelInfo,
                }; 
                _slice.NavigationContext.Set(playLevelContext);
            }

            var accountInfo = _accountSystem.AccountInfo.Get;
            var characters = _characterInventorySystem.GetOwnedCharacters();

            foreach (var character in characters)
            {
                CharacterSelectionDisplayUI display = Instantiate(_characterDisplayPrefab, _scrollViewContent);
                display.Setup(character);
                display.Toggle.group = _toggleGroup;
                // The initial state is set before the listener is added, so marking the already
                // selected character does not trigger a SelectCharacter call.
                display.Toggle.isOn = accountInfo.SelectedCharacterID == character.ID;
                display.Toggle.onValueChanged.AddListener(CharacterDisplay_OnClick);

                _characterDisplays.Add(display);
            }
        }

        private void Slice_OnShow()
        {
            foreach (var display in _characterDisplays)
            {
                if (display.Toggle.isOn)
                {
                    // Forces layout of the displays created during prepare-show so their positions
                    // are final before they are used for scrolling.
                    Canvas.ForceUpdateCanvases();
                    // Sets the content's anchored position from the offset between the content and
                    // the selected display, both measured in the scroll rect's local space, to
                    // bring that display into view.
                    _scrollViewContent.anchoredPosition = (Vector2)(_scrollRect.transform.InverseTransformPoint(_scrollViewContent.position) - _scrollRect.transform.InverseTransformPoint(display.transform.position));
                    break;
                }
            }
        }

        private void Slice_OnPrepareHide()
        {
            foreach (var display in _characterDisplays)
            {
                Destroy(display.gameObject);
            }

            _characterDisplays.Clear();
        }

        private void CenterOnSelectedCharacter()
        {
            foreach (var display in _characterDisplays)
            {
                if (display.Toggle.isOn)
                {
                    _scrollViewContent.anchoredPosition = (Vector2)(_scrollRect.transform.InverseTransformPoint(_scrollViewContent.position) - _scrollRect.transform.InverseTransformPoint(display.transform.position));
                    break;
                }
            }
        }

        /// <summary>
        /// Receives every toggle change, including toggles turning off, and ignores the value; it
        /// asks the account system to select each display currently reporting IsSelected.
        /// </summary>
        private void CharacterDisplay_OnClick(bool dummy)
        {
            foreach (var display in _characterDisplays)
            {
                if (display.IsSelected)
                {
                    _accountSystem.SelectCharacter(display.CharacterID);
                }
            }
        }
    }
}

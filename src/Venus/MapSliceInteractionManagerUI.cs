/*
 * Routes pointer input on the map screen each slice update: nothing happens until a map model is
 * loaded, or while the mouse or any touch is over a UI element. Level display buttons get the
 * first chance at the input, and map interaction runs only when no button interaction is reported.
 */
using NORLAFEN.Components.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using NORLAFEN.Common;
using NORLAFEN.Components.Utilities;

namespace NORLAFEN.Venus
{
    public class MapSliceInteractionManagerUI : MonoBehaviour
    {
        [SerializeField] Slice _slice = default;
        [SerializeField] MapSetupUI _mapSetup = default;
        [SerializeField] LevelDisplayInteractionUI _leveldisplayInteraction = default;
        [SerializeField] MapInteractionUI _mapInteraction = default;

        /// <summary>
        /// True when the mouse pointer or any active touch, checked by finger id, is over an event
        /// system object.
        /// </summary>
        private bool HasUIInteraction
        {
            get
            {
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    return true;
                }

                if (Input.touchCount > 0)
                {
                    foreach (var touch in Input.touches)
                    {
                        if (EventSystem.current.IsPointerOverGameObject(touch.fingerId))
                        {
                            return true;
                        }
                    }
                }

                return false;
            }
        }

        private void Awake()
        {
            _slice.OnUpdateSlice += Slice_OnUpdate;
        }


        private void Slice_OnUpdate()
        {
            // Both early returns skip level button interaction as well as map interaction.
            if (_mapSetup.HasLoadedMapModel == false)
                return;
            if (HasUIInteraction)
                return;

            _leveldisplayInteraction.UpdateButtonInteraction();
            if (_leveldisplayInteraction.HasButtonInteration == false)
            { 
                _mapInteraction.UpdateMapInteraction();
            }
        }
    }
}

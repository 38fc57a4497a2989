/*
 * Turns mouse clicks through the map camera into presses on 3D level buttons. A press ray-casts
 * against the UI3D layer, remembers the nearest LevelDisplayUI and shows it pressed. The release
 * restores the button's scale and starts the level only if the release lands on the same button.
 * UpdateButtonInteraction polls Unity's input state, so its owner must call it every frame.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class LevelDisplayInteractionUI : MonoBehaviour
    {
        private const float kInputRayLength = 300f;

        [SerializeField, Header("Controls")]
        private Camera _mapCamera;
        
        /// <summary>
        /// The button captured on mouse down; it is cleared on every mouse up so a press cannot
        /// carry over to a later click.
        /// </summary>
        LevelDisplayUI _currentButtonInteraction;

        public bool HasButtonInteration => _currentButtonInteraction != null;

        public void UpdateButtonInteraction()
        {
            if (Input.GetMouseButtonDown(0))
            {
                var ray = _mapCamera.ScreenPointToRay(Input.mousePosition);
                var hits = Physics.RaycastAll(ray, kInputRayLength, Layers.UI3D.Mask);
                if (hits.Length > 0)
                {
                    var hit = GetButtonInteractionOrNull(hits);
                    if (hit != null)
                    {
                        _currentButtonInteraction = hit;
                        _currentButtonInteraction.ShowPressedState();
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // The normal state is restored before the second cast, so the button returns to
                // full scale even when the release misses it.
                if (_currentButtonInteraction != null)
                {
                    _currentButtonInteraction.ShowNormalState();
                }

                var ray = _mapCamera.ScreenPointToRay(Input.mousePosition);
                var hits = Physics.RaycastAll(ray, kInputRayLength, Layers.UI3D.Mask);
                if (hits.Length > 0)
                {
                    var hit = GetButtonInteractionOrNull(hits);
                    if (hit != null)
                    {
                        if (hit == _currentButtonInteraction)
                        {
                            _currentButtonInteraction.SelectAndPlay();
                        }
                    }
                }

                _currentButtonInteraction = null;
            }
        }


        /// <summary>
        /// Picks the hit with the smallest distance, since RaycastAll gives hits in no set order.
        /// It returns null when that closest object has no LevelDisplayUI, even if a farther hit
        /// has one.
        /// </summary>
        private LevelDisplayUI GetButtonInteractionOrNull(RaycastHit[] hits)
        {
            if (hits.Length < 1)
            {
                return null;
            }

            RaycastHit? closestHit = null;
            foreach (var hit in hits)
            {
                if (!closestHit.HasValue)
                {
                    closestHit = hit;
                    continue;
                }

                if (closestHit.Value.distance > hit.distance)
                {
                    closestHit = hit;
                    continue;
                }
            }

            return closestHit.HasValue ? closestHit.Value.transform.GetComponent<LevelDisplayUI>() : null;
        }
    }

}

/*
 * A base behaviour for clickable UI elements that may sit inside a scroll view. It turns pointer
 * events into a press state and a Clicked call, and it keeps dragging working for an enclosing
 * ScrollRect. On pointer down it records the ScrollRect content position. On pointer up it
 * measures how far the content moved, and a release counts as a click only when the pointer is
 * still on top and the movement stays within the threshold. Drag events are passed to the
 * ScrollRect so that dragging on this element still scrolls. Subclasses supply Clicked and
 * UpdateVisuals, which can read _isPressed and _isPointerOnTop.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace NORLAFEN.Components.UI
{
    public abstract class Clickable : MonoBehaviour,
                                      IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler,
                                      IDragHandler, IBeginDragHandler, IEndDragHandler
    {
        /// <summary>
        /// This is the largest distance, in content local units, the scroll content may move
        /// between press and release for the release to still count as a click. For example,
        /// content moving from (0,0,0) to (0,-55,0) gives 55, so no click happens.
        /// </summary>
        const float _interactionChangeThreshold = 40f;
        
        [Tooltip("This field allows you to reference a parent ScrollRect for objects living under a ScrollView - this is not mandatory, but it's good for performance")]
        [SerializeField]
        private ScrollRect _parentScrollRect;
        
        private bool _didCheckForParentScrollRect;
        protected bool _isPointerOnTop;
        protected bool _isPressed;

        private Vector3 _parentScrollRectContentStartPosition;
        private Vector3 _parentScrollRectContentEndPosition;
        
        public ScrollRect ParentScrollRect
        {
            get
            {
                // The hierarchy search runs at most once, and a null result is kept rather than
                // searched again on every event. The setter also marks the search done, so
                // assigning null turns lookup off.
                if (_parentScrollRect == null && !_didCheckForParentScrollRect)
                {
                    _didCheckForParentScrollRect = true;
                    _parentScrollRect = GetComponentInParent<ScrollRect>();
                }

                return _parentScrollRect;
            }

            set
            {
                _didCheckForParentScrollRect = true;
                _parentScrollRect = value;
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            if (ParentScrollRect != null)
            {
                // The start position is recorded before the button filter, so a press with any
                // button resets the position that OnPointerUp measures against.
                _parentScrollRectContentStartPosition = ParentScrollRect.content.localPosition;
            }
            
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            // A press that did not start over the element leaves _isPressed false.
            if (_isPointerOnTop == false)
            {
                return;
            }

            _isPressed = true;
            UpdateVisuals();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // With no ScrollRect the move amount stays 0, so only the pointer-on-top check decides
            // the click.
            float scrollRectMoveAmount = 0f;
            if (ParentScrollRect != null)
            {
                _parentScrollRectContentEndPosition = ParentScrollRect.content.localPosition;
                scrollRectMoveAmount = Vector3.Distance(_parentScrollRectContentStartPosition, _parentScrollRectContentEndPosition);
            }

            bool needsSimulateRelease = false;
            
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }

            _isPressed = false;
            
            // At exactly 40 the release still counts as a click, because the comparison is
            // less-or-equal.
            if (scrollRectMoveAmount <= _interactionChangeThreshold)
            {
                if (_isPointerOnTop)
                {
                    Clicked();
                }
            }
            else
            {
                //Consumed by scrollrect.
                _isPointerOnTop = false;
                _isPressed = false;
                needsSimulateRelease = true;
            }

            UpdateVisuals();
            
            if (needsSimulateRelease)
            {
                // Restored only after UpdateVisuals has drawn the released, not-hovered state, so
                // later events again treat the pointer as on top.
                _isPointerOnTop = true;
            }
        }

        public void OnPointerEnter(PointerEventData eventData)
        {
            _isPointerOnTop = true;
        }

        public void OnPointerExit(PointerEventData eventData)
        {
            _isPointerOnTop = false;
        }

        public void OnBeginDrag(PointerEventData eventData)
        {
            if (ParentScrollRect != null)
            {
                // Reading the property first ensures the lazy lookup has run, so the field is
                // filled before it is used directly.
                _parentScrollRect.OnBeginDrag(eventData);
            }
        }

        public void OnDrag(PointerEventData eventData)
        {
            if (ParentScrollRect != null)
            {
                _parentScrollRect.OnDrag(eventData);
            }
        }

        public void OnEndDrag(PointerEventData eventData)
        {
            if (ParentScrollRect != null)
            {
                _parentScrollRect.OnEndDrag(eventData);
            }
        }

        protected abstract void Clicked();

        public abstract void UpdateVisuals();
    }
}

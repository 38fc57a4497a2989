/*
 * Holds the color assigned to an entity and raises OnColorChanged with the previous and new color
 * only when the stored color really changes. A serialized forced color overrides every assignment.
 * CanChangeColorTo lets callers check a candidate color against a per-object list before they
 * assign it.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// Something with a color that can be incompatible with other things.
    /// </summary>
    public class ColoredEntity : MonoBehaviour
    {
        [Serializable] public class OnColorChangedEvent : UnityEvent<ColorChangedEventArgs> { }

        [SerializeField] private ColorType[] _incompatibleColors;
        [SerializeField] private ColorType _forceColor;
        private ColorType _assignedColor;
        public ColoredEntity.OnColorChangedEvent OnColorChanged;
        [SerializeField] private bool _canChangeColor = true;


        public ColorType AssignedColor
        {
            get
            {
                return _assignedColor;
            }

            set
            {
                var prevColor = _assignedColor;

                // A forced color wins over every requested value: assigning any color stores the
                // forced one. So the event fires at most once, on the first assignment, and never
                // again, because the stored color then always equals the forced one.
                if (_forceColor != ColorType.None)
                {
                    _assignedColor = _forceColor;
                }
                else if(_assignedColor != value)
                {
                    _assignedColor = value;
                }

                if (prevColor != _assignedColor)
                {
                    // Invoked without a null check, so OnColorChanged must not be null whenever
                    // the color changes.
                    OnColorChanged.Invoke(
                        new ColorChangedEventArgs()
                        {
                            PreviousColor = prevColor,
                            NewColor = _assignedColor
                        });
                }
            }
        }

        public bool CanChangeColorTo(ColorType type)
        {
            // False when changes are turned off for this object or the type is in the incompatible
            // list. The AssignedColor setter does not consult this check itself.
            return _canChangeColor && !_incompatibleColors.ContainsElement(type);
        }

        public struct ColorChangedEventArgs
        {
            public ColorType PreviousColor;
            public ColorType NewColor;
        }
    }
}

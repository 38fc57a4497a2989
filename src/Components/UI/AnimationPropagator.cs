/*
 * Bundles the animation event, scale and rotation, normalized position and alpha propagators on
 * one object; Unity adds them automatically with this component. It also keeps serialized lists of
 * associated panels and propagators.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NORLAFEN.Components.UI
{
    [RequireComponent(typeof(AnimationTargetEvents))]

    [RequireComponent(typeof(ScaleRotationPropagator))]
    [RequireComponent(typeof(NormalizedPositionPropagator))]
    [RequireComponent(typeof(AlphaPropagator))]

    public class AnimationPropagator : MonoBehaviour
    {
        [SerializeField] private List<SlicePanel> _associatedPanels = new List<SlicePanel>();

        // Private variables
        [SerializeField] private List<RootPropagator> _propagators = new List<RootPropagator>();
    }
}

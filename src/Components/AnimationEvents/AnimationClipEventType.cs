using UnityEngine;

namespace NORLAFEN.Components.AnimationEvents
{
    /// <summary>A kind of event that animation clips fire (a footstep, a hit...); an asset, compared by reference.</summary>
    [CreateAssetMenu(menuName = "NORLAFEN Tools/Animation Events/Animation Clip Event Type")]
    public class AnimationClipEventType : ScriptableObject
    {
    }
}

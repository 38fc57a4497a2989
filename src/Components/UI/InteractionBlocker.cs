using UnityEngine;

namespace NORLAFEN.Components.UI
{
    /// <summary>While active, an object over every view that takes the touches: the views cannot be interacted with.</summary>
    public class InteractionBlocker : MonoBehaviour
    {
        public bool ActiveState
        {
            get { return gameObject.activeSelf; }
            set { gameObject.SetActive(value); }
        }
    }
}

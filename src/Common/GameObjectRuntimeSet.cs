/*
 * A RuntimeSet of GameObjects that can be created as an asset from the Common menu.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    [CreateAssetMenu(menuName = "Common/GameObject RuntimeSet")]
    public class GameObjectRuntimeSet : RuntimeSet<GameObject>
    {
    }
}

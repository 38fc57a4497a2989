/*
 * An empty ScriptableObject base shared by EventChannel and the generic EventChannel<T>.
 */
using UnityEngine;
using UnityEngine.Events;

namespace NORLAFEN.Common
{
    public abstract class EventChannelBase : ScriptableObject
    {
        
    }
}

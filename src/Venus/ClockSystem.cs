using System;
using NORLAFEN.Common;
using UnityEngine;

namespace NORLAFEN.Venus
{
    /// <summary>
    /// The time the meta game runs on (energy recharge).
    /// </summary>
    [CreateAssetMenu(menuName = "Venus/Systems/Clock System")]
    public class ClockSystem : ScriptableObjectSystem
    {
        public DateTime UtcNow => DateTime.UtcNow;
    }
}

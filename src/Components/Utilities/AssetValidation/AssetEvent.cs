using System;
using UnityEngine.Events;

namespace NORLAFEN.Components.Utilities.AssetValidation
{
    /// <summary>Raised with an asset once it has been validated.</summary>
    [Serializable]
    public class AssetEvent : UnityEvent<IAsset>
    {
    }
}

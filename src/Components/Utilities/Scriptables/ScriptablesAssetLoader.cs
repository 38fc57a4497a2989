using UnityEngine;

namespace NORLAFEN.Components.Utilities.Scriptables
{
    /// <summary>The asset that lists the TAsset assets, saved where the loader's AssetLoaderPath says.</summary>
    public abstract class ScriptablesAssetLoader<TAsset, TLoader> : ScriptableObject
        where TAsset : ScriptableObject
        where TLoader : ScriptablesAssetLoader<TAsset, TLoader>
    {
    }
}

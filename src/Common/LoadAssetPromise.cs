/*
 * A deferred result that loads Reference asynchronously, then resolves with the asset as T or
 * rejects with a load error.
 */
using System.Collections;
using NORLAFEN.Components.AssetBundleSystem;
using NORLAFEN.Components.Utilities;
using UnityEngine;

namespace NORLAFEN.Common
{
    public class LoadAssetPromise<T> : RunnableDeferred<T, LoadAssetError> where T : Object
    {
        public AssetBundleReference Reference;

        protected override IEnumerator Sequence()
        {
            AbsRequest request = Abs.Instance.LoadAssetAsync(Reference);

            yield return request;

            // The two failures stay distinct. A failed request logs and rejects with
            // UnableToLoadBundle; a successful one whose GetAsset<T> returns null rejects with
            // UnableToLoadAssetTypeFromBundle.
            if (request.IsSuccess())
            {
                T asset = request.GetAsset<T>();
                if (asset != null)
                {
                    Resolve(asset);
                }
                else
                {
                    Reject(LoadAssetError.UnableToLoadAssetTypeFromBundle);
                }
            }
            else
            {
                Debug.LogError($"Failed to load {Reference.AssetName} from bundle {Reference.AssetBundleName} with error: {request.ErrorMessage}");
                Reject(LoadAssetError.UnableToLoadBundle);
            }
        }
    }
}

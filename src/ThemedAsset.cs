using UnityEngine;
using UnityEngine.Events;

/// <summary>A piece of art that a <see cref="Theme"/> supplies; it is spawned into a chunk and despawned with it.</summary>
public class ThemedAsset : MonoBehaviour
{
    public UnityEvent OnAssetSpawned;
    public UnityEvent OnAssetDespawned;

    public void PlaceAssetAtParent(Transform parent, Vector3 localPosition)
    {
        transform.SetParent(parent, false);
        transform.localPosition = localPosition;
        OnAssetSpawned.Invoke();
    }
}

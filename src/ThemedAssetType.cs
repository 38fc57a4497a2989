using UnityEngine;

/// <summary>A kind of art a <see cref="Theme"/> supplies prefabs for.</summary>
public class ThemedAssetType : ScriptableObject
{
    public int PreloadAmount;

    /// <summary>The local bounds an asset of this type fills: one cell.</summary>
    public virtual Bounds GetBounds()
    {
        return new Bounds(new Vector3(0, WorldConstants.CellHeight / 2, 0), WorldConstants.CellSize);
    }

    public static Bounds GetDefaultWorldBounds(ThemedAssetType type, Transform transform)
    {
        if (type == null)
        {
            return new Bounds(transform.position, Vector3.zero);
        }
        var bounds = type.GetBounds();
        return new Bounds(transform.TransformPoint(bounds.center), Vector3.Scale(bounds.size, transform.lossyScale));
    }
}

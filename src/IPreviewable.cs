/*
 * Lets an object draw a preview and report its world bounds and GameObject.
 */
using UnityEngine;

public interface IPreviewable
{
    void DrawPreview(PreviewDrawProperties properties);
    Bounds WorldBounds { get; }
    GameObject gameObject { get; }
}

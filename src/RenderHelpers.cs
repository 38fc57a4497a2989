/*
 * Queues prefab meshes for drawing through Graphics.DrawMesh without instantiating the prefab.
 * RenderPrefab walks the prefab's MeshRenderers and SkinnedMeshRenderers. For each one,
 * RenderMeshInPrefab builds a matrix that takes the renderer's placement relative to the prefab
 * root and places it at an origin transform with an extra offset, rotation and scale. RenderMesh
 * then issues one draw per submesh. DrawMesh queues a draw for the current frame only, so callers
 * repeat these calls every frame.
 */
using UnityEngine;

public static class RenderHelpers
{
    public static void RenderPrefab(GameObject prefab, Transform originTransform)
    {
        // A null camera makes DrawMesh draw the mesh in all cameras.
        RenderPrefab(null, prefab, originTransform, Vector3.zero, Quaternion.identity, Vector3.one);
    }

    public static void RenderPrefab(Camera camera, GameObject prefab, Transform originTransform, Vector3 offset, Quaternion rotation, Vector3 scale)
    {
        if (prefab == null)
        {
            return;
        }

        // Passing true also collects inactive children, so disabled parts of the prefab are drawn
        // too.
        var meshRenderers = prefab.GetComponentsInChildren<MeshRenderer>(true);
        foreach (var meshRenderer in meshRenderers)
        {
            RenderMeshInPrefab(camera, meshRenderer, prefab, originTransform, offset, rotation, scale);
        }

        var skinnedMeshRenderers = prefab.GetComponentsInChildren<SkinnedMeshRenderer>(true);
        foreach (var meshRenderer in skinnedMeshRenderers)
        {
            RenderMeshInPrefab(camera, meshRenderer, prefab, originTransform, offset, rotation, scale);
        }
    }

    public static void RenderMeshInPrefab(Camera camera, Renderer meshRenderer, GameObject prefab, Transform originTransform, Vector3 offset = new Vector3())
    {
        RenderMeshInPrefab(camera, meshRenderer, prefab, originTransform, offset, Quaternion.identity, Vector3.one);
    }

    public static void RenderMeshInPrefab(Camera camera, Renderer meshRenderer, GameObject prefab, Transform originTransform, Vector3 offset, Quaternion rotation)
    {
        RenderMeshInPrefab(camera, meshRenderer, prefab, originTransform, offset, rotation, Vector3.one);
    }

    public static void RenderMeshInPrefab(Camera camera, Renderer meshRenderer, GameObject prefab, Transform originTransform, Vector3 worldOffset, Quaternion worldRotation, Vector3 scale)
    {
        Vector3 worldPosition = originTransform.position + worldOffset;
        // The rotation pivots around origin plus offset rather than around the world origin:
        // translate the pivot to the origin, rotate, then translate back. In the full matrix, read
        // right to left, the renderer's world placement is first turned into prefab-root local
        // space. It is then scaled, shifted by the offset in the origin's local frame, placed by
        // originTransform, and finally rotated about the pivot.
        Matrix4x4 worldRotationMatrix = Matrix4x4.Translate(worldPosition) * Matrix4x4.Rotate(worldRotation) * Matrix4x4.Translate(-worldPosition);

        //   TRANSFORM       ->  ROTATE   -> SCALE     ->     TRANSFORM BACK    -> TRANSFORM TO LOCAL 
        var matrix = worldRotationMatrix * originTransform.localToWorldMatrix * Matrix4x4.Translate(worldOffset) * Matrix4x4.Scale(scale) * prefab.transform.worldToLocalMatrix * meshRenderer.transform.localToWorldMatrix;

        RenderMesh(camera, meshRenderer, matrix);
    }

    public static void RenderMesh(Camera camera, Renderer meshRenderer, Matrix4x4 matrix)
    {
        var mesh = GetMesh(meshRenderer);
        // Nothing is drawn without a mesh or when the first material slot is empty. Only slot 0 is
        // checked for null.
        if (mesh == null || meshRenderer.sharedMaterial == null)
        {
            return;
        }

        // Submesh i is paired with material slot i. Whichever of the two lists is longer has its
        // extra entries skipped.
        for (int i = 0; i < meshRenderer.sharedMaterials.Length && i < mesh.subMeshCount; ++i)
        {
            var material = meshRenderer.sharedMaterials[i];
            Graphics.DrawMesh(mesh, matrix, material, meshRenderer.gameObject.layer, camera, i);
        }
    }

    private static Mesh GetMesh(Renderer renderer)
    {
        // The type must match exactly, so subclasses of either renderer yield null. A MeshRenderer
        // with no MeshFilter also yields null.
        if (renderer.GetType() == typeof(MeshRenderer))
        {
            var meshFilter = renderer.GetComponent<MeshFilter>();
            if(meshFilter != null)
            {
                return meshFilter.sharedMesh;
            }
        }
        else if (renderer.GetType() == typeof(SkinnedMeshRenderer))
        {
            return renderer.GetComponent<SkinnedMeshRenderer>().sharedMesh;
        }

        return null;
    }
}

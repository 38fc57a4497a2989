/*
 * Draws a preview of a colored entity prefab through RenderHelpers and decides in stages which
 * prefab to draw. A provider on the root may first swap the root for a prefab specific to the
 * entity type. If that prefab has a graphics controller with a model prefab, the model is drawn at
 * the controller's offset. A color provider may then swap the root again for the prefab that
 * matches the group's color from EditorConfig, and the final root is drawn last.
 */
using NORLAFEN.RunnerCore.Entities;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public static class ColoredEntityUtils
    {
        /// <summary>
        /// Renders a prefab game object that implements entity type colored entity's rendering rules
        /// </summary>
        public static void RenderPrefabColoredGameObject(EntityType entityType, Camera camera, GameObject prefabRoot, Transform transform, Vector3 localOffset, ColorGroupType colorGroup)
        {
            var entityTypeObjectProvider = prefabRoot.GetComponent<IEntityTypeObjectProvider>();
            if (entityTypeObjectProvider != null)
            {
                var replacementPrefab = entityTypeObjectProvider.GetGameObjectForEntity(entityType);
                if (replacementPrefab != null)
                {
                    prefabRoot = replacementPrefab;
                }
            }

            // Override animated artist prefab
            var graphicsController = prefabRoot.GetComponentInChildren<EntityGraphicsController>();
            if (graphicsController != null && graphicsController.ModelPrefab != null)
            {
                var animatedPrefab = graphicsController.ModelPrefab;
                // The model is placed where the graphics controller sits relative to the root. For
                // example, a controller 0.5 above the root shifts the model by (0, 0.5, 0) on top
                // of localOffset.
                var modelOffset = graphicsController.transform.position - prefabRoot.transform.position;

                RenderHelpers.RenderPrefab(camera,
                    animatedPrefab,
                    transform,
                    localOffset + modelOffset,
                    animatedPrefab.transform.rotation * Quaternion.LookRotation(Vector3.back),
                    Vector3.one
                    );
            }

            // Then override with color prefab
            var coloredOffset = Vector3.zero;
            var colorProvider = prefabRoot.GetComponent<IColoredGameObjectProvider>();
            // The color lookup needs the EditorConfig instance. Without it, the root resolved so
            // far is drawn unchanged with zero extra offset.
            if (colorProvider != null && EditorConfig.Instance != null)
            {
                var coloredPrefab = colorProvider.GetGameObjectForColor(EditorConfig.Instance.GetColorForGroup(colorGroup));
                if (coloredPrefab != null)
                {
                    // The offset is measured against the root before it is replaced, so it gives
                    // the colored prefab's position relative to the prefab it stands in for.
                    coloredOffset = coloredPrefab.transform.position - prefabRoot.transform.position;
                    prefabRoot = coloredPrefab;
                }
            }

            // Both draws combine the prefab's own rotation with a turn to face negative z. The
            // root is drawn even when the model was already drawn above.
            RenderHelpers.RenderPrefab(camera,
                prefabRoot,
                transform,
                localOffset + coloredOffset, 
                prefabRoot.transform.rotation * Quaternion.LookRotation(Vector3.back), 
                Vector3.one);
        }
    }
}

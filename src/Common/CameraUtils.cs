/*
 * Maps a world point seen by one camera to the point with the same viewport position in another
 * camera, placed at a chosen distance from the target camera.
 */
using UnityEngine;

namespace NORLAFEN.Common
{
    public static class CameraUtils
    {
        public static Vector3 ConvertPositionBetweenCameraSpaces(Camera sourceCamera, Camera targetCamera, Vector3 worldPosition)
        {
            return ConvertPositionBetweenCameraSpaces(sourceCamera, targetCamera, worldPosition, Vector3.Distance(sourceCamera.transform.position, worldPosition));
        }

        public static Vector3 ConvertPositionBetweenCameraSpaces(Camera sourceCamera, Camera targetCamera, Vector3 worldPosition, float distance)
        {
            Vector3 target_world_pos = sourceCamera.WorldToViewportPoint(worldPosition);
            // The viewport z becomes the depth in front of the target camera; 10 puts the result
            // 10 units along its view.
            target_world_pos.z = distance;
            return targetCamera.ViewportToWorldPoint(target_world_pos);
        }
    }
}

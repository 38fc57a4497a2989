/*
 * Asset holding the camera's default offset from the character and its default Euler rotation.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "RunnerCore/New RunnerCameraConfig")]
public class RunnerCameraConfig : ScriptableObject
{
    public Vector3 DefaultCameraOffset = new Vector3(0.0f, 4.0f, -8.0f);
    public Vector3 DefaultCameraRotation = new Vector3(18.0f, 0, 0);
}

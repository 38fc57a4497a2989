/*
 * World theme asset holding fog, skybox, ambient and bend settings. ApplyRenderSettings writes
 * them into Unity's global RenderSettings and passes the bend to BendShaderSystem.
 */
using UnityEngine;
using UnityEngine.Rendering;

using NORLAFEN.RunnerCore;


namespace NORLAFEN.Venus
{
    [CreateAssetMenu(menuName = "Venus/World Theme Config")]
    public class WorldThemeConfig : ScriptableObject {
        [Header("Assets")]
        public Theme Theme;

        [Header("Fog")]
        public Color FogColor;
        public float FogStartDistance = 30;
        public float FogEndDistance = 150;

        [Header("Misc gfx")]
        public Material Skybox;
        public float AmbientIntensityMultiplier = 1;

        public Vector2 Bend = new Vector2(-0.001f, -0.0005f);

        public void ApplyRenderSettings() {
            RenderSettings.ambientMode = AmbientMode.Skybox;
            RenderSettings.ambientIntensity = AmbientIntensityMultiplier;
            // The skybox is reassigned only when it differs from the current one, while fog is
            // always switched on in linear mode between the two distances.
            if (RenderSettings.skybox != Skybox) {
                RenderSettings.skybox = Skybox;
            }
            RenderSettings.fog = true;
            RenderSettings.fogColor = FogColor;
            RenderSettings.fogStartDistance = FogStartDistance;
            RenderSettings.fogEndDistance = FogEndDistance;
            RenderSettings.fogMode = FogMode.Linear;
            BendShaderSystem.ApplyBend(Bend.x, Bend.y);
        }
    }
}

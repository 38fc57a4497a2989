// Stand-in for UnityEngine's RenderSettings, which a world theme sets (the map and level configs the meta systems read
// name their theme): it keeps the values set on it and renders nothing.
namespace UnityEngine
{
	public enum FogMode { Linear = 1, Exponential, ExponentialSquared }

	public static class RenderSettings
	{
		public static Rendering.AmbientMode ambientMode { get; set; }
		public static float ambientIntensity { get; set; } = 1f;
		public static Material skybox { get; set; }
		public static bool fog { get; set; }
		public static Color fogColor { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
		public static FogMode fogMode { get; set; } = FogMode.ExponentialSquared;
	}
}

namespace UnityEngine.Rendering
{
	public enum AmbientMode { Skybox = 0, Trilight = 1, Flat = 3, Custom = 4 }
}

// Stand-in for what the device rating and the FPS counter read of UnityEngine: the graphics device of SystemInfo
// (settable, so the host can play another device), the screen's resolution, and the immediate-mode GUI the counter
// draws with (it keeps the styles set on it and draws nothing; no button is ever clicked).
namespace UnityEngine
{
	public static partial class SystemInfo
	{
		public static string graphicsDeviceName { get; set; } = "stand-in";
		public static string graphicsDeviceVendor { get; set; } = "stand-in";
		public static string graphicsDeviceVersion { get; set; } = "stand-in";
		public static int graphicsMemorySize { get; set; } = 1024;
		public static int graphicsShaderLevel { get; set; } = 45;
		public static int maxTextureSize { get; set; } = 8192;
	}

	public struct Resolution
	{
		public int width;
		public int height;

		public override string ToString() => $"{width} x {height}";
	}

	public static partial class Screen
	{
		public static Resolution currentResolution => new Resolution { width = width, height = height };
	}

	public enum FontStyle { Normal, Bold, Italic, BoldAndItalic }

	public class GUIStyleState
	{
		public Color textColor { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { normal.textColor = other.normal.textColor; fontSize = other.fontSize; fontStyle = other.fontStyle; }
		public GUIStyleState normal { get; } = new GUIStyleState();
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
	}

	public class GUISkin
	{
		public GUIStyle label { get; } = new GUIStyle();
	}

	public partial class GUI
	{
		public static GUISkin skin { get; } = new GUISkin();
		public static void Box(Rect position, string text) { }
		public static bool Button(Rect position, string text, GUIStyle style) => false;
	}
}

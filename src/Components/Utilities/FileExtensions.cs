using System.IO;

namespace NORLAFEN.Components.Utilities
{
	/// <summary>
	/// Contains default Unity Extensions as constants.
	/// </summary>
	public static class FileExtensions
	{
		/// <summary>
		/// Asset File Extension
		/// </summary>
		public const string Asset = ".asset";
		/// <summary>
		/// Dynamic scripting language extension.
		/// </summary>
		public const string CSharpScript = ".cs";
		/// <summary>
		/// Open 3D File Format extension.
		/// </summary>
		public const string Fbx = ".fbx";
		/// <summary>
		/// A human-readable data interchange format extension.
		/// </summary>
		public const string Json = ".json";
		/// <summary>
		/// Asset Metadata Extension.
		/// </summary>
		public const string Metafile = ".meta";
		/// <summary>
		/// Prefab Extension.
		/// </summary>
		public const string Prefab = ".prefab";
		/// <summary>
		/// A Unity level file extension.
		/// </summary>
		public const string Scene = ".unity";
		/// <summary>
		/// Specifies what resources will be included in a WebGL build.
		/// </summary>
		public const string Manifest = ".manifest";
	}
}

// Stand-in for what the social system's profile images use of UnityEngine: ImageConversion (a texture loaded from a
// PNG takes the PNG's size and keeps its bytes, which is what it encodes back to) and the texture download of
// UnityEngine.Networking (over the UnityWebRequest stand-in).
using System.Runtime.CompilerServices;
using UnityEngine.Networking;

namespace UnityEngine
{
	public static class ImageConversion
	{
		private static readonly ConditionalWeakTable<Texture2D, byte[]> s_png = new ConditionalWeakTable<Texture2D, byte[]>();

		/// <summary>False unless the data is a PNG (its signature, then the IHDR chunk with the width and height).</summary>
		public static bool LoadImage(this Texture2D texture, byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
			{
				return false;
			}
			texture.width = BigEndian(data, 16);
			texture.height = BigEndian(data, 20);
			s_png.AddOrUpdate(texture, data);
			return true;
		}

		public static byte[] EncodeToPNG(this Texture2D texture) => s_png.TryGetValue(texture, out var png) ? png : null;

		private static int BigEndian(byte[] data, int offset) => data[offset] << 24 | data[offset + 1] << 16 | data[offset + 2] << 8 | data[offset + 3];
	}
}

namespace UnityEngine.Networking
{
	public static class UnityWebRequestTexture
	{
		public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri) { downloadHandler = new DownloadHandlerTexture() };
	}

	public sealed class DownloadHandlerTexture : DownloadHandler
	{
		/// <summary>The downloaded texture, or null when the download is not an image.</summary>
		public static Texture2D GetContent(UnityWebRequest www)
		{
			var texture = new Texture2D(2, 2);
			return texture.LoadImage(www.downloadHandler.data) ? texture : null;
		}
	}
}

// Stand-in for UnityEngine's SystemInfo (the device fields the GameSparks platform reports, settable for tests; partial,
// as other areas add theirs) and JsonUtility (public fields of plain classes, as Unity maps them).
using System;
using System.Runtime.InteropServices;
using System.Text.Json;

namespace UnityEngine
{
	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static partial class SystemInfo
	{
		public static string deviceName { get; set; } = Environment.MachineName;
		public static DeviceType deviceType { get; set; } = DeviceType.Desktop;
		public static string deviceModel { get; set; } = "stand-in";
		public static string processorType { get; set; } = RuntimeInformation.ProcessArchitecture.ToString();
		public static int processorCount { get; set; } = Environment.ProcessorCount;
		public static int systemMemorySize { get; set; } = (int)(GC.GetGCMemoryInfo().TotalAvailableMemoryBytes >> 20);
		public static string operatingSystem { get; set; } = RuntimeInformation.OSDescription;
	}

	public static class JsonUtility
	{
		private static readonly JsonSerializerOptions s_options = new JsonSerializerOptions { IncludeFields = true };

		public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, s_options);
	}
}

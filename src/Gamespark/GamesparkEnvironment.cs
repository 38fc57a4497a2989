/*
 * Takes a snapshot of device and engine information from Unity's SystemInfo and Application, plus
 * the GameSparks SDK version. GatherFromSystem fills it once, and GamesparkPlatform later reads it
 * to answer device, platform and stats queries.
 */
using GameSparks.Core;
using UnityEngine;

namespace NORLAFEN.Gamespark {
	/// <summary>
	/// A generic data structure containing the environment of the application. Gathered from the System.
	/// </summary>
	public struct GamesparkEnvironment {
		#region FIELDS
		public string DeviceType;
		public string DeviceName;
		public string DeviceManufacturer;
		public string DeviceModel;
		public string DeviceCPUType;
		public int DeviceCPUCount;
		/// <summary>
		/// The value is in megabytes, as Unity reports systemMemorySize.
		/// </summary>
		public int DeviceMemory;
		public string DeviceOS;
		/// <summary>
		/// Holds Unity's full operating system description string, not only a version number.
		/// </summary>
		public string DeviceOSVersion;
		public string DevicePlatform;
		public string SDK;
		public string SDKVersion;
		public string GamesparksSDKVersion;
		#endregion

		#region METHODS
		public static GamesparkEnvironment GatherFromSystem() {
			GamesparkEnvironment environment = new GamesparkEnvironment() {
				DeviceName = SystemInfo.deviceName,
				DeviceType = SystemInfo.deviceType.ToString(),
				DeviceModel = SystemInfo.deviceModel,
				DeviceCPUType = SystemInfo.processorType,
				DeviceCPUCount = SystemInfo.processorCount,
				DeviceMemory = SystemInfo.systemMemorySize,
				DevicePlatform = Application.platform.ToString(),
				DeviceOSVersion = SystemInfo.operatingSystem,
				SDK = "Unity",
				SDKVersion = Application.unityVersion,
				GamesparksSDKVersion = GS.Version
			};

			// OS name and manufacturer are derived from the platform. The editor and player on
			// macOS map to the same pair, as do those on Windows, while iOS and Android get their
			// own pair. Any other platform, such as Linux or WebGL, gets "UNKNOWN" for both.
			switch (Application.platform) {
				case RuntimePlatform.OSXEditor:
				case RuntimePlatform.OSXPlayer:
					environment.DeviceOS = "MACOS";
					environment.DeviceManufacturer = "Apple";
					break;
				case RuntimePlatform.IPhonePlayer:
					environment.DeviceOS = "IOS";
					environment.DeviceManufacturer = "Apple";
					break;
				case RuntimePlatform.WindowsEditor:
				case RuntimePlatform.WindowsPlayer:
					environment.DeviceOS = "WINDOWS";
					environment.DeviceManufacturer = "Microsoft";
					break;
				case RuntimePlatform.Android:
					environment.DeviceOS = "ANDROID";
					environment.DeviceManufacturer = "Google";
					break;
				default:
					environment.DeviceOS = "UNKNOWN";
					environment.DeviceManufacturer = "UNKNOWN";
					break;
			}

			return environment;
		}
		#endregion
	}
}

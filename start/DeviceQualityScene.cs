using NORLAFEN.Venus.Performances;

namespace Venus.Start
{
	/// <summary>
	/// The device quality config as its asset holds it: the rating tables of the hardware (a rating for each value up to
	/// its boundary), a few rated GPUs and Android devices, and a quality profile for each device level, so that the
	/// DeviceRatingSystem rates the device from SystemInfo and applies the profile of its rating.
	/// </summary>
	public static class DeviceQualityScene
	{
		public static DeviceQualityConfig Fill(DeviceQualityConfig config)
		{
			config.SystemMemoryRatings = Bounds((25, 2048), (50, 3072), (75, 4096));
			config.CpuCoresRatings = Bounds((25, 2), (50, 4), (75, 6));
			config.Gpus = new[] { Gpu("Adreno", ("530", 50), ("630", 75), ("650", 100)), Gpu("Mali", ("G72", 50), ("G76", 75), ("G78", 100)) };
			config.GpuMemoryRatings = Bounds((25, 512), (50, 1024), (75, 2048));
			config.TextureSizeRatings = Bounds((25, 2048), (50, 4096), (75, 8192));
			config.AndroidApiLevels = Bounds((25, 23), (50, 26), (75, 28));
			config.AndroidDevices = new[]
			{
				new DeviceQualityConfig.RatedDevice { Name = "Galaxy J2", Model = "SM-J200", Rating = 20 },
				new DeviceQualityConfig.RatedDevice { Name = "Galaxy S7", Model = "SM-G930", Rating = 50 },
			};
			const Features rotation = Features.Misc_PickupRotation, trails = Features.Particles_CharacterTrails;
			config.DeviceQualityProfiles = new[]
			{
				Profile(DeviceLevels.VeryLow, FPSCap.CapTo30, 0, rotation),
				Profile(DeviceLevels.Low, FPSCap.CapTo30, 1, rotation),
				Profile(DeviceLevels.Medium, FPSCap.CapTo60, 2, rotation | trails),
				Profile(DeviceLevels.High, FPSCap.CapTo60, 3, rotation | trails | Features.Particles_CharacterEffects | Features.Particles_PickupGlow),
				Profile(DeviceLevels.Fantastic, FPSCap.CapTo60, 4, rotation | trails | Features.Particles_CharacterEffects | Features.Particles_PickupGlow |
					Features.Particles_PickupGrowth | Features.Shaders_ObjectRimlight),
			};
			return config;
		}

		private static DeviceQualityConfig.RatingBounds[] Bounds(params (int rating, int boundary)[] bounds) =>
			System.Array.ConvertAll(bounds, b => new DeviceQualityConfig.RatingBounds { Rating = b.rating, Boundary = b.boundary });

		private static DeviceQualityConfig.RatedGpu Gpu(string name, params (string model, int rating)[] models) => new DeviceQualityConfig.RatedGpu
		{
			Name = name,
			RatedModels = System.Array.ConvertAll(models, m => new DeviceQualityConfig.RatedModel { Model = m.model, Rating = m.rating }),
		};

		private static DeviceQualityProfile Profile(DeviceLevels level, FPSCap cap, int qualityLevel, Features features)
		{
			var profile = new DeviceQualityProfile();
			MainScene.Set(profile, "_deviceLevel", level);
			MainScene.Set(profile, "_fpsCap", cap);
			MainScene.Set(profile, "_qualityLevel", qualityLevel);
			MainScene.Set(profile, "_availableFeatures", features);
			return profile;
		}
	}
}

using NORLAFEN.Common;
using NORLAFEN.RunnerCore.Powers;
using UnityEngine;
using Venus.Start;
using Xunit;

namespace Venus.Tests.RunnerCore
{
	public class PowerTests : EngineTest
	{
		private static PowerConfig MakeConfig(Power.DurationType duration, Power.ActivationType activation, PropertyType property)
		{
			var config = ScriptableObject.CreateInstance<PowerConfig>();
			config.DurationType = duration;
			config.ActivationType = activation;
			config.BaseDuration = 1f;
			config.BaseCooldown = 2f;
			config.PassivePropertyValues = new[] { new PropertyValue { Name = property, Value = 2f } };
			config.ActivePropertyValues = new[] { new PropertyValue { Name = property, Value = 3f } };
			return config;
		}

		private static void Run(PowerSystem powers, float seconds)
		{
			for (int i = 0; i < seconds / EngineHost.FrameStep; i++)
			{
				EngineHost.Frame();
				powers.UpdatePowers();
			}
		}

		[Fact]
		public void PowerActivatesExpiresOrCoolsDownAndItsPropertyValuesAddUp()
		{
			var powers = ScriptableObject.CreateInstance<PowerSystem>();
			MainScene.Set(powers, "_onPowerActivated", ScriptableObject.CreateInstance<EventChannel>());
			var speed = ScriptableObject.CreateInstance<PropertyType>();

			Power boost = powers.AddPower(MakeConfig(Power.DurationType.ExpireAfterDuration, Power.ActivationType.Immediate, speed));
			Assert.Equal(Power.StatusType.Active, boost.Status);
			Assert.Equal(5f, boost.PropertyValues.GetPropertySum(speed));
			Run(powers, 1.1f);
			Assert.Equal(Power.StatusType.Expired, boost.Status);
			Assert.Equal(-1f, boost.PropertyValues.GetPropertySumOrDefault(speed, -1f));
			Assert.True(boost == null);

			Power shield = powers.AddPower(MakeConfig(Power.DurationType.Permanent, Power.ActivationType.DoubleTap, speed));
			Assert.Equal(Power.StatusType.Inactive, shield.Status);
			Assert.Equal(2f, shield.PropertyValues.GetPropertySum(speed));
			Assert.True(powers.TriggerDoubleTap());
			Assert.Equal(5f, shield.PropertyValues.GetPropertySum(speed));
			Run(powers, 1.1f);
			Assert.Equal(Power.StatusType.OnCooldown, shield.Status);
			Assert.Equal(2f, shield.PropertyValues.GetPropertySum(speed));
			Assert.False(powers.TriggerDoubleTap());
			Run(powers, 2.1f);
			Assert.Equal(Power.StatusType.Inactive, shield.Status);
			Assert.True(powers.TriggerDoubleTap());
		}
	}
}

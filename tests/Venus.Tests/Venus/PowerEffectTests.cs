using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.Pooling;
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.Powers;
using NORLAFEN.Venus;
using UnityEngine;
using Venus.Start;
using Venus.Tests.Meta;
using Xunit;

namespace Venus.Tests.Gameplay
{
	/// <summary>
	/// The start's power system: its powers' activation, expiry, cooldown and property values; power-ups of the effects
	/// of the characters' powers given to the start's character, as a power-up pickup gives them, their effects updated as
	/// the run does.
	/// </summary>
	public class PowerEffectTests : MetaTest
	{
		/// <summary>The start's prefab of the effect, as a character's power holds it.</summary>
		private static PowerEffect Effect<T>() where T : PowerEffect =>
			MetaScene.GameData.Config.Pets.SelectMany(pet => pet.PowerUpgrades.PrimaryPowers.Concat(pet.PowerUpgrades.SecondaryPowers))
				.SelectMany(power => power.EffectPrefabs).OfType<T>().First();

		private static void PickUp(ColorType color, params PowerEffect[] effects)
		{
			var config = ScriptableObject.CreateInstance<PowerConfig>();
			(config.DurationType, config.ActivationType, config.BaseDuration) = (Power.DurationType.ExpireAfterDuration, Power.ActivationType.Immediate, 2f);
			config.EffectPrefabs = new[] { Effect<ColoredPowerEffect>() }.Concat(effects).ToArray();
			GameScene.Character.AddPower(config, color);
		}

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

		private static void Run(float seconds)
		{
			for (float t = 0; t < seconds; t += Time.deltaTime)
			{
				EngineHost.Frame();
				GameScene.Get<PowerSystem>("PowerSystem").UpdatePowers();
			}
		}

		[Fact]
		public void PowerActivatesExpiresOrCoolsDownAndItsPropertyValuesAddUp()
		{
			Start();
			var powers = GameScene.Get<PowerSystem>("PowerSystem");
			var speed = ScriptableObject.CreateInstance<PropertyType>();

			Power boost = powers.AddPower(MakeConfig(Power.DurationType.ExpireAfterDuration, Power.ActivationType.Immediate, speed));
			Assert.Equal(Power.StatusType.Active, boost.Status);
			Assert.Equal(5f, boost.PropertyValues.GetPropertySum(speed));
			Run(1.1f);
			Assert.Equal(Power.StatusType.Expired, boost.Status);
			Assert.Equal(-1f, boost.PropertyValues.GetPropertySumOrDefault(speed, -1f));
			Assert.True(boost == null);

			Power shield = powers.AddPower(MakeConfig(Power.DurationType.Permanent, Power.ActivationType.DoubleTap, speed));
			Assert.Equal(Power.StatusType.Inactive, shield.Status);
			Assert.Equal(2f, shield.PropertyValues.GetPropertySum(speed));
			Assert.True(powers.TriggerDoubleTap());
			Assert.Equal(5f, shield.PropertyValues.GetPropertySum(speed));
			Run(1.1f);
			Assert.Equal(Power.StatusType.OnCooldown, shield.Status);
			Assert.Equal(2f, shield.PropertyValues.GetPropertySum(speed));
			Assert.False(powers.TriggerDoubleTap());
			Run(2.1f);
			Assert.Equal(Power.StatusType.Inactive, shield.Status);
			Assert.True(powers.TriggerDoubleTap());
		}
		[Fact]
		public void PowerEffectsActOnTheCharacterAndItsModelUntilThePowerExpires()
		{
			Start();
			var character = GameScene.Character;
			character.Motor.ResetMotor(); // in the air: no jump without a double jump
			Assert.False(character.Motor.ProcessInput(SwipeDir.Up));
			PickUp(ColorType.Blue, Effect<ColoredTrailPowerEffect>()); // lasts as long as the hoop
			PickUp(ColorType.Blue, Effect<InvincibilityPowerEffect>(), Effect<DoubleJumpPowerEffect>(),
				Effect<BulletTimePowerEffect>(), Effect<SmokeCloudPowerEffect>(), Effect<ColoredModelPowerEffect>());
			Assert.True(character.Stumble.Invincible);
			var models = character.GetComponentInChildren<ColoredModelPowerEffect>().transform;
			Assert.Equal((true, false), (models.Find("BlueModel").gameObject.activeSelf, models.Find("RedModel").gameObject.activeSelf));
			Assert.Equal(ColorType.Blue, character.Score.HoopColor);
			Assert.True(character.GraphicsController.OverrideSpeedBlendFlag);
			Run(0.2f);
			Assert.True(Time.timeScale < 1f);
			Assert.True(character.Motor.ProcessInput(SwipeDir.Up));

			Run(2.5f);
			Assert.False(character.Stumble.Invincible);
			Assert.Equal(1f, Time.timeScale);
		}

		[Fact]
		public void PowerEffectsRecolourGrowMagnetizeSwapAndConvertTheEntitiesAround()
		{
			Start();
			var manager = new EntityManager(PoolManager.Pools.Create("Around"));
			EntityController Spawn(string type, Vector3 position, ColorType color)
			{
				EntityController spawned = null;
				var entityType = GameScene.Get<EntityType>(type);
				manager.AddEntity(entityType.Prefab, position, Quaternion.identity, entity =>
				{
					if (entity.GetComponent<ColoredEntity>() is ColoredEntity colored) colored.AssignedColor = color;
					entity.Spawn(entityType, position);
					spawned = entity;
				});
				EngineHost.RunUntil(() => spawned != null, 10);
				return spawned;
			}
			var red = Spawn("Coin", new Vector3(-3, 1, 6), ColorType.Red);
			var blue = Spawn("Coin", new Vector3(0, 1, 6), ColorType.Blue);
			var far = Spawn("Coin", new Vector3(0, 1, 200), ColorType.Blue);
			var powerUp = Spawn("PowerUp", new Vector3(3, 1, 6), ColorType.None);

			PickUp(ColorType.Blue, Effect<ColorChangerPowerEffect>(), Effect<ColoredGrowthPowerEffect>(), Effect<EntitySwapPowerEffect>(), Effect<ColoredMagnetPowerEffect>(),
				Effect<EntityConverterPowerEffect>());
			Run(0.1f);

			Assert.Equal(ColorType.Blue, red.GetComponent<ColoredEntity>().AssignedColor);
			Assert.Equal((1, 1, 0), (red.GetComponent<GrowableEntity>().Tier, blue.GetComponent<GrowableEntity>().Tier, far.GetComponent<GrowableEntity>().Tier));
			Assert.True(blue.GetComponent<MagneticEntity>().IsMagnetized);
			Assert.Equal(("Gem", true, false), (blue.EntityType.name, blue.transform.Find("GemModel").gameObject.activeSelf, blue.transform.Find("Model").gameObject.activeSelf));
			Assert.False(far.GetComponent<MagneticEntity>().IsMagnetized);
			Assert.Equal(EntityController.SpawnStateType.Despawned, powerUp.SpawnState);
			Assert.Contains(Object.FindObjectsOfType<PointPickup>(), coin => coin.transform.position == new Vector3(3, 1, 6));
		}
	}
}

/*
 * Gives a power a coloring context at initialization, and provides a helper that adds a power with
 * a chosen color and effect source transform.
 */
using NORLAFEN.RunnerCore.Entities;
using NORLAFEN.RunnerCore.Powers;
using UnityEngine;

namespace NORLAFEN.Venus
{
    public class ColoredPowerEffect : PowerEffect
    {
        public override void OnInitialized()
        {
            Owner.Context.Set<PowerColoringContext>(new PowerColoringContext());
        }
    }

    public class ColoredPowerUtils
    {
        public static Power AddColoredPowerup(PowerSystem powers,
            PowerConfig powerConfig, ColorType color, Transform sourceTransform)
        {
            // The setup callback always sets the source transform. It sets the color only when the
            // power carries a PowerColoringContext, so the color is silently dropped for powers
            // without one.
            var power = powers.AddPower(powerConfig, (power) =>
            {
                power.EffectSourceTransform = sourceTransform;
                var powerColoring = power.Context.GetOrDefault<PowerColoringContext>();
                if (powerColoring != null)
                {
                    powerColoring.AssignedColor = color;
                }
            });

            return power;
        }
    }
}

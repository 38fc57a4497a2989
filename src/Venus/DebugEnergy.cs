/*
 * Adds an Energy debug category with two buttons. Refill refills the energy system. Deplete
 * consumes an amount equal to the energy held at click time.
 */
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class DebugEnergy : DebugEntry 
	{
		private const string kCategoryName = "Energy";

		[SerializeField]
		private EnergySystem _energySystem;

		public override void SetupCategory( DebugMenuSlice s )
		{
			s.AddButtonDisplay( kCategoryName, "Refill", () =>
			{ 
				_energySystem.Refill ();
			});

			s.AddButtonDisplay( kCategoryName, "Deplete", () =>
			{ 
				_energySystem.ConsumeEnergy( _energySystem.CurrentEnergy );
			});
		}
	} 
}

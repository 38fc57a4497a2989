/*
 * Adds a Store debug category with one button that navigates to the configured store view.
 */
using UnityEngine;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
	public class DebugStore : DebugEntry 
	{
		private const string kCategoryName = "Store";

		[SerializeField]
		private ViewConfig _storeViewConfig;

		public override void SetupCategory( DebugMenuSlice s )
		{
			s.AddButtonDisplay( kCategoryName, "Open", () =>
			{ 
				_storeViewConfig.NavigateToHere ();
			});
		}
	} 
}

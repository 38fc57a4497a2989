/*
 * Adds debug buttons that show the thinking overlay for fixed times, from one second down to a
 * thousandth. A flag blocks a second overlay while one is showing.
 */
using System.Collections;
using UnityEngine;

namespace NORLAFEN.Venus
{
	public class DebugThinkingOverlay : DebugEntry 
	{
		private const string kCategoryName = "Thinking Overlay";

		[SerializeField]
		private ThinkingOverlaySystem _thinkingOverlaySystem;

		private bool _didOpen;

		public override void SetupCategory( DebugMenuSlice s )
		{
			s.AddButtonDisplay( kCategoryName, "1 sec thinking", () =>
			{ 
				OpenThinkingOverlay( 1 );
			});

			s.AddButtonDisplay( kCategoryName, "1/2 sec thinking", () =>
			{ 
				OpenThinkingOverlay( 0.5f );
			});

			s.AddButtonDisplay( kCategoryName, "1/4 sec thinking", () =>
			{ 
				OpenThinkingOverlay( 0.25f );
			});

			s.AddButtonDisplay( kCategoryName, "0.1 sec thinking", () =>
			{ 
				OpenThinkingOverlay( 0.1f );
			});

			s.AddButtonDisplay( kCategoryName, "0.001 sec thinking", () =>
			{ 
				OpenThinkingOverlay( 0.001f );
			});
		}

		private void OpenThinkingOverlay( float seconds )
		{
			// Clicks while an overlay is already showing are ignored, not queued or restarted.
			if( _didOpen )
			{
				return;
			}

			StartCoroutine( ThinkingOverlayRoutine( seconds ) );
		}

		private IEnumerator ThinkingOverlayRoutine( float waitTime )
		{
			// The coroutine runs synchronously up to its first yield, so the flag is set before
			// StartCoroutine returns.
			_didOpen = true;

			_thinkingOverlaySystem.ShowWithAll( "TESTING! time: " + waitTime );
			// WaitForSeconds counts scaled game time.
			yield return new WaitForSeconds( waitTime );

			_thinkingOverlaySystem.Hide();

			_didOpen = false;
		}
	} 
}

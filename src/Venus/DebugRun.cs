/*
 * Lists the most recent level chunks in the debug menu while a run is active.
 */
using System.Collections.Generic;
using UnityEngine;
using NORLAFEN.RunnerCore.BuildingBlocks;

namespace NORLAFEN.Venus
{
	public class DebugRun : DebugEntry 
	{
		[SerializeField]
		private MapSystem _mapSystem;

		[SerializeField]
		private RepeatingLevelGeneratorSystem _levelGen;

		[SerializeField]
		private RunStateMachine _runStateMachine;

		[SerializeField]
		private MainCharacterSystem _mainCharacter;

		[SerializeField]
		private int _maxShownChunks = 5;

		public override void SetupCategory( DebugMenuSlice s )
		{
			// Skipped when no level config is loaded or no run is active, so the category only
			// appears if the menu initializes mid-run.
			if( _mapSystem.CurrentLevelConfig == null || !_runStateMachine.IsRunning )
			{
				return;
			}

			// Chunks are fetched relative to the main character's z position. Each gets a button
			// labelled with its object name, in a category named after the count and the level.
			List<Chunk> chunks = _levelGen.GetLastChunks( _mainCharacter.MainCharacter.transform.position.z, _maxShownChunks );
			var category = string.Format( "Last {0} chunks in {1}", _maxShownChunks, _mapSystem.CurrentLevelConfig.PrettyName );
			foreach( var c in chunks )
			{
				s.AddButtonDisplay( category, c.name, () => 
				{ 
					
				});
			}
		}
	} 
}

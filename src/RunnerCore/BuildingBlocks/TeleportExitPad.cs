/*
 * Marks a teleport destination; TeleportEntryPad reads only its transform position.
 */
using UnityEngine;

namespace NORLAFEN.RunnerCore.BuildingBlocks
{
	public class TeleportExitPad : MonoBehaviour 
	{

	}
}

/*
 * Spawns timed on-screen messages: each call clones the message prefab under this object, sets its
 * text, colour and uniform scale (1.5 gives 1.5 on every axis), then schedules its destruction.
 */
using UnityEngine;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;

namespace NORLAFEN.Venus
{
	public class AnnouncerUI : MonoBehaviour 
	{
		[SerializeField]
		private AnnoucerMessageUI _messagePrefab;

		public void AddMessage( string message, float duration, float scale, Color color )
		{
			var instance = Instantiate( _messagePrefab, transform, false );
			instance.MessageText.SetText( message );
			instance.MessageText.color = color;
			instance.transform.localScale = scale * Vector3.one;
			Destroy( instance.gameObject, duration );
		}
	} 
}

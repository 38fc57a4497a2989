using NORLAFEN.Components.VisualStateMachine;
using UnityEngine.Events;

namespace NORLAFEN.Gamespark {
	/// <summary>
	/// Receives a response and stores it in the field Response.
	/// Generic: IN class of the request, OUT class of the respone.
	/// </summary>
	public class GamesparkReceiver<OUT> where OUT : GameSparks.Core.GSTypedResponse {
		#region FIELDS
		/// <summary>
		/// Stays null until the request's callback delivers a response.
		/// </summary>
		public OUT Response;
		public readonly int MaxResponseTime;
		/// <summary>
		/// In milliseconds, as passed to SetMaxResponseTimeInMillis.
		/// </summary>
		public const int DefaultMaxResponseTime = 5000;
		#endregion

		#region CONSTRUCTION
		public GamesparkReceiver() {
			MaxResponseTime = DefaultMaxResponseTime;
		}

		public GamesparkReceiver(int maxReponseTime) {
			MaxResponseTime = maxReponseTime;
		}

		#endregion

		/// <summary>
		/// Waits for the response before continuing execution.
		/// </summary>
		public System.Collections.IEnumerator Wait<IN>(GameSparks.Core.GSTypedRequest<IN, OUT> request) where IN : GameSparks.Core.GSTypedRequest<IN, OUT> {
			// Response is not cleared here, so reusing a receiver that already holds a response
			// returns at once.
			request.SetMaxResponseTimeInMillis(MaxResponseTime);
			request.Send((OUT response) => {
				Response = response;
			});
			// Yields once per iteration until the callback sets Response.
			while (Response == null) {
				yield return null;
			}
		}
	}
}

using NORLAFEN.Components.Logging;
using NORLAFEN.Components.VisualStateMachine.Instance;

namespace NORLAFEN.Gamespark
{
	/// <summary>
	/// Holds the config for GameSparks
	/// </summary>
	public struct GamesparkConfig
	{
		/// <summary>
		/// Preview is the first member, so a new config defaults to the Preview stage.
		/// </summary>
		public enum Stage
		{
			Preview,
			Live
		}

		/// <summary>Project API key</summary>
		public string ApiKey;

		/// <summary>Project API secret</summary>
		public string ApiSecret;

		/// <summary>Project API credential</summary>
		public string ApiCredential;

		/// <summary>Project API stage</summary>
		public Stage ApiStage;
	}
}

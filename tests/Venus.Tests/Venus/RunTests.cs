using System.IO;
using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Components.UI;
using NORLAFEN.Venus;
using UnityEngine;
using Venus.Start;
using Venus.Tests.Meta;
using Xunit;

namespace Venus.Tests.Gameplay
{
	/// <summary>Runs played in the start's scene, from the menu, with the typed commands.</summary>
	public class RunTests : MetaTest
	{
		private static float Z => GameScene.Character.Motor.WorldPlacerPosition.z;

		private static bool Shown(string name) => GameObject.Find(name) != null;

		private static void Type(string line) => Commands.Execute(line, TextWriter.Null);

		[Fact]
		public void FiniteRunFromTheMenuEndsOnTheRainbowAndIsRegisteredRewardedAndLeftForTheMenu()
		{
			Start();
			int softCurrency = Currency.GetBalance(CurrencyType.FluffyCash);
			Type("play 1");
			EngineHost.RunUntil(() => Z > 50f);
			Type("swipe left");
			EngineHost.RunUntil(() => Shown("Continue"), 3000);

			Assert.Equal(130, GameScene.Get<IntVariable>("Score").Value);
			Assert.Equal(2, GameScene.Get<StarTrackerSystem>("StarTracker").GetTotalStars());
			Assert.Contains(Logged, l => l.Contains("Run State - Succeeded Run"));
			var level = GameScene.Get<MapSystem>("Map").CurrentLevelProgress;
			Assert.Equal((130, 2), (level.Score, level.Stars));
			Assert.True(Currency.GetBalance(CurrencyType.FluffyCash) > softCurrency);

			Type("click Continue");
			EngineHost.Run(10);
			Assert.False(GameScene.Get<RunStateMachine>("RunStateMachine").IsRunning);
			Assert.Equal(MetaScene.MainView, UIManager.Instance.NavigationManager.CurrentView);
		}
	}
}

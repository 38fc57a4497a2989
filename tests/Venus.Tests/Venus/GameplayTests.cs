using System.Linq;
using NORLAFEN.Common;
using NORLAFEN.Venus;
using UnityEngine;
using Venus.Start;
using Venus.Tests.Meta;
using Xunit;

namespace Venus.Tests.Gameplay
{
	public class ScoreTests : MetaTest
	{
		[Fact]
		public void StreakScoreIsBankedWhenItEndsAndTheMatchingHoopDoublesIt()
		{
			Start();
			var (total, score) = (GameScene.Get<IntVariable>("Score"), GameScene.Character.Score);
			score.PrepareForRun(5, 1.5f);
			score.HoopColor = ColorType.Red;

			score.AddScore(10, ColorType.Red);
			score.AddScore(10, ColorType.Blue);
			Assert.Equal(5, total.Value);

			for (int frame = 0; frame < 4; frame++)
			{
				EngineHost.Frame();
				score.UpdateState(0.05f);
				score.UpdateHoop(0.05f);
			}
			Assert.Equal(5 + 30 + 15, total.Value);
			Assert.Equal(ColorType.None, score.HoopColor);
		}
	}

	public class ColorGroupTests
	{
		[Fact]
		public void ActiveGroupsGetDistinctColoursAndTheStickyGroupKeepsItsColour()
		{
			var groups = new ColorGroupManager();
			var random = new NorlafenRandom(new MTRandomGen(3, 0));
			groups.Prepare(new[] { ColorType.Red, ColorType.Yellow, ColorType.Green }, random);
			groups.RandomizeColorsInActiveGroups(random, new[] { ColorGroupType.A, ColorGroupType.B, ColorGroupType.C }, false);
			var a = groups.GetColor(ColorGroupType.A);
			Assert.Equal(3, new[] { a, groups.GetColor(ColorGroupType.B), groups.GetColor(ColorGroupType.C) }.Distinct().Count());
			Assert.Equal(ColorType.Rainbow, groups.GetColor(ColorGroupType.Rainbow));
			Assert.Equal(ColorType.Red, groups.GetColor(ColorGroupType.D));

			groups.RandomizeColorsInActiveGroups(random, new[] { ColorGroupType.A }, true);
			Assert.Equal(a, groups.GetColor(ColorGroupType.A));
			// A group new to the chunk has no colour yet to keep: the group that has one keeps it.
			groups.RandomizeColorsInActiveGroups(random, new[] { ColorGroupType.A, ColorGroupType.D }, true);
			Assert.Equal(a, groups.GetColor(ColorGroupType.A));
		}
	}

	public class StarTests : MetaTest
	{
		[Fact]
		public void AnEndlessLevelHasNoStarGoals()
		{
			Start();
			var stars = GameScene.Get<StarTrackerSystem>("StarTracker");
			var levels = MetaScene.GameData.Config.Maps[0].Levels;
			stars.PrepareForLevel(levels[levels.Length - 1]);
			GameScene.Get<IntVariable>("Score").Value = 500;
			Assert.Equal(0, stars.GetTotalStars());
		}
	}
}

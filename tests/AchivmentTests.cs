/*
 * Drives a loaded level through play, climbs, bumps and retries to check the achievement goals.
 * Each test checks the goal list text, the balloons that pop, the stars credited to GameSettings
 * and the progress reported to LocalPlatform. The Climb helper compares balloon visibility before
 * and after each step. That way only balloons that become active during a climb are reported, in
 * the order they appear.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SocialPlatforms;
using Xunit;

public class AchivmentTests : SceneTest
{
	// The balloon texts that popped up during the climbs.
	List<string> Climb(int steps)
	{
		var popped = new List<string>();
		for (int i = 0; i < steps; i++)
		{
			// Snapshot before the step, so a balloon that was already showing is not counted
			// again.
			var was = level.achivments.baloons.Select(b => b.gameObject.activeSelf).ToArray();
			level.Climb();
			for (int j = 0; j < was.Length; j++)
				if (!was[j] && level.achivments.baloons[j].gameObject.activeSelf) popped.Add(level.achivments.baloons[j].textField.text);
		}
		return popped;
	}

	[Fact]
	public void AGoalReachedInPlayPopsOneBalloonAndItsStarsAreCollected()
	{
		LoadLevel();
		Play();
		Assert.Equal("· Climb 50 ft ·\n· Survive 1 rain ·\n· Pass 1 friend ·\n· Reach space ·\n", level.achivments.achivmentField.text);
		// Of 23 climbs, only one makes a balloon appear, and it is the height goal's.
		Assert.Equal(new[] { "Climb 50 ft\nAchieved" }, Climb(23));
		level.gifts.ShowAchivments(0);
		level.gifts.button.Press();
		// Claiming adds the goal's stars to both the level and GameSettings and moves the feet
		// goal index from 0 to 1.
		Assert.Equal((10, 10, 0, 1), (level.gameParams.numberOfStars, GameSettings.numberOfStars, GameSettings.achivmentStars, GameSettings.currentFeetAchivment));
		Assert.Equal(100.0, LocalPlatform.achievements["feet_50"]);
		level.retry.Invoke();
		Assert.StartsWith("· Climb 150 ft ·\n· Survive 1 rain ·", level.achivments.achivmentField.text);
	}

	[Theory]
	[InlineData(1f, 1)]
	[InlineData(0.9f, 0)]
	public void AHeightGoalIsReachedByAStepAtItsHeight(float lastStep, int balloons)
	{
		LoadLevel();
		Play();
		Climb(20);
		level.Climb(lastStep);
		Assert.Equal(balloons, level.achivments.baloons.Count(b => b.gameObject.activeSelf));
	}

	[Fact]
	public void FriendRainAndSpaceGoalsPopTheirBalloonsButNotBeforeTheFirstPush()
	{
		LoadLevel();
		// One friend and one avatar link give the friend goal a player to pass.
		level.socialDatabase.friendArray = new[] { new SplitUserObject { firstName = "Bo", score = 5 } };
		Avatars.Instance.links = new string[1];
		Play();
		// Before the first climb this reset must show no balloon; after it, the same call pops the
		// space balloon.
		level.planets.Reset(true);
		Assert.DoesNotContain(level.achivments.baloons, b => b.gameObject.activeSelf);
		level.Climb();
		level.planets.Reset(true);
		Assert.Equal("Reach space\nAchieved", level.achivments.baloons.Single(b => b.gameObject.activeSelf).textField.text);
		Assert.Equal(new[] { "Pass 1 friend\nAchieved", "Climb 50 ft\nAchieved", "Survive 1 rain\nAchieved" }, Climb(26));
		Assert.Equal(1, level.clouds.rainCount);
	}

	[Fact]
	public void EachReachedGoalsStarsCountOnceAndItsListAdvances()
	{
		LoadLevel();
		Play();
		level.Climb();
		level.planets.Reset(true);
		Climb(21);
		var data = level.achivmentsData;
		Assert.Equal(35, level.achivments.CalculateAchivments());
		Assert.Equal((1, 0, 0, 1), (data.currentFeetAchivment, data.currentWaterAchivment, data.currentFriendAchivment, data.currentCosmosAchivment));
		Assert.Equal(new[] { "feet_50", "space" }, LocalPlatform.achievements.Keys.OrderBy(k => k));
	}

	[Fact]
	public void ThePanelFadesInAtTheMenuAndFadesOutAtTheFirstStep()
	{
		LoadLevel();
		var a = level.achivments;
		(float, float) Shown() => (a.material.GetColor("_FaceColor").a, a.graphicMaterial.GetFloat("_Opacity"));
		// 0.1 s into the fade both values are strictly between fully hidden and fully shown; by
		// 0.6 s both are 1.
		Level.Step(0.1f);
		Assert.InRange(Shown().Item1, 0.01f, 0.99f);
		Level.Step(0.5f);
		Assert.Equal((1f, 1f), Shown());
		Play();
		level.Climb();
		Level.Step(0.3f);
		Assert.Equal((0f, 0f), Shown());
	}
}

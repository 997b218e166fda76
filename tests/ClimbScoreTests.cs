/*
 * Scene tests for the climb score and the height markers. Each test loads the level, starts a run
 * with Play, and drives the character with Climb or Die. It then reads the score, the stored best
 * and the marker objects. A best score is checked in four places at once: the level parameters,
 * GameSettings, the social user and the local leaderboard.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class ClimbScoreTests : SceneTest
{
	[Fact]
	public void ANewBestScoreIsKeptSavedAndSentOnWhenThePlayerDies()
	{
		LoadLevel();
		// The user is assigned before Play so that the death handling has a social user to copy
		// the best into; user.score stays 0 when nothing is sent.
		var user = level.socialDatabase.parseUser = new SplitUserObject();
		Play();
		for (int i = 0; i < 6; i++) level.Climb();
		// Six climbs give 14 feet, and the marker test's twelve climbs give 29, so each later
		// climb adds 2.5.
		Assert.Equal(14f, level.gameParams.currentScore);
		Die();
		Assert.Equal((14f, 14f, 14f), (level.gameParams.bestScore, GameSettings.bestScore, user.score));
		// The leaderboard stores a long, so 14 feet arrive as 14L on the best_height board under
		// the local user's id.
		Assert.Equal(14L, LocalPlatform.scores.Single(s => s.leaderboardID == "best_height" && s.userID == LocalPlatform.LocalUserID).value);
	}

	[Fact]
	public void AScoreBelowTheBestIsNeitherKeptNorSent()
	{
		// Setting the stored best before LoadLevel makes the level start with 100 as its best, so
		// the 14 from six climbs is lower and is dropped everywhere.
		GameSettings.bestScore = 100f;
		LoadLevel();
		var user = level.socialDatabase.parseUser = new SplitUserObject();
		Play();
		for (int i = 0; i < 6; i++) level.Climb();
		Die();
		Assert.Equal((100f, 100f, 0f), (level.gameParams.bestScore, GameSettings.bestScore, user.score));
		Assert.Empty(LocalPlatform.scores);
	}

	[Fact]
	public void TheScoreKeepsTheHighestStepAndRestartsWithTheNextRun()
	{
		LoadLevel();
		Play();
		for (int i = 0; i < 4; i++) level.Climb();
		// A climb of -2 lands lower than the last step: the touch point drops to 7 while the score
		// keeps the earlier 9.
		level.Climb(-2f);
		Assert.Equal((7f, 9f), (level.character.touchPoint.y, level.gameParams.currentScore));
		Die();
		level.retry.Invoke();
		Play();
		level.Climb();
		// After retry the first climb of the new run scores 0, so the score restarts instead of
		// carrying 9 over.
		Assert.Equal(0f, level.gameParams.currentScore);
	}

	[Fact]
	public void MarkersStandEveryTenFeetPassedOnesMoveToTheTopAndRetryPutsThemBackUnderTheNewBest()
	{
		LoadLevel();
		var markers = level.markers;
		// Lists every marker as text@height so that one string compares order, labels and
		// positions together.
		string Texts() => string.Join(",", markers.markers.Select(m => m.textField.text + "@" + m.transform.position.y));
		Assert.Equal("10 ft@10,20 ft@20,30 ft@30,40 ft@40,50 ft@50", Texts());
		Play();
		for (int i = 0; i < 12; i++) level.Climb();
		// Twelve climbs pass the 10 and 20 markers, which are relabelled 60 and 70 and moved above
		// the 50 one, so five markers stay in use.
		Assert.Equal("60 ft@60,70 ft@70,30 ft@30,40 ft@40,50 ft@50", Texts());
		Die();
		level.retry.Invoke();
		Assert.Equal("10 ft@10,20 ft@20,30 ft@30,40 ft@40,50 ft@50", Texts());
		// The high score marker moves to the best of the finished run, 29 feet after twelve
		// climbs.
		Assert.Equal(29f, markers.highScoreMarker.transform.position.y);
	}

	[Theory]
	[InlineData(15.9f, "10 ft", 10f)]
	[InlineData(16.1f, "60 ft", 60f)]
	public void AnUnseenMarkerMovesOnlyOnceTheCameraIsSixAboveIt(float cameraY, string text, float y)
	{
		// At camera height 15.9 the marker at 10 is only 5.9 below and stays; at 16.1 it is more
		// than six below and jumps to 60 with the 60 ft label.
		LoadLevel();
		level.cam.transform.position = new Vector3(0, cameraY, -10);
		var marker = level.markers.markers[0];
		marker.SendMessage("OnBecameInvisible");
		Assert.Equal((text, y), (marker.textField.text, marker.transform.position.y));
	}

	[Theory]
	[InlineData(5f, 0f)]
	[InlineData(5.5f, 5.5f)]
	public void TheHighScoreMarkerStandsAtABestAboveFive(float best, float y)
	{
		// A best of exactly 5 leaves the marker at 0; only a best above 5, such as 5.5, places it
		// at that height.
		GameSettings.bestScore = best;
		LoadLevel();
		Assert.Equal(y, level.markers.highScoreMarker.transform.position.y);
	}

	[Fact]
	public void MarkersAreHiddenAtTheMenuFadeInOverASecondFromTheFirstStepAndOutOnRetry()
	{
		LoadLevel();
		var markers = level.markers;
		float Alpha() => markers.geometryMaterial.color.a;
		Play();
		// At Play, before any step, both the text face colour and the line material are fully
		// transparent.
		Assert.Equal((0f, 0f), (markers.fontMaterial.GetColor("_FaceColor").a, Alpha()));
		level.Climb();
		Assert.InRange(Alpha(), 0.01f, 0.99f);
		// The first climb starts a fade that is only partway done; 0.8 more seconds bring both
		// materials to opaque white.
		Level.Step(0.8f);
		Assert.Equal((Color.white, Color.white), (markers.fontMaterial.GetColor("_FaceColor"), markers.geometryMaterial.color));
		Die();
		level.retry.Invoke();
		// Retry fades them back out, so after 1.1 seconds the alpha is 0 again.
		Level.Step(1.1f);
		Assert.Equal((0f, 0f), (markers.fontMaterial.GetColor("_FaceColor").a, Alpha()));
	}

	[Fact]
	public void MarkerLinesSitBesideTheTextAndAnUnseenMarkerIsAvailable()
	{
		LoadLevel();
		var pro = level.markers.markers[0];
		// The line offset follows the renderer bounds: the scene marker has lines at plus and
		// minus 5, while a marker built with a mesh 6 wide gets them at plus and minus 7.
		Assert.True(pro.leftLine.localPosition == new Vector3(-5, 0, 0) && pro.rightLine.localPosition == new Vector3(5, 0, 0));
		Marker marker = null;
		Engine.Build(() =>
		{
			var go = new GameObject("Marker");
			go.AddComponent<MeshRenderer>().bounds = new Bounds(Vector3.zero, new Vector3(6, 1, 0));
			marker = go.AddComponent<Marker>();
			marker.textField = go.AddComponent<TextMesh>();
			(marker.leftLine = new GameObject("Left").transform).SetParent(go.transform);
			(marker.rightLine = new GameObject("Right").transform).SetParent(go.transform);
		});
		Assert.True(marker.leftLine.localPosition == new Vector3(-7, 0, 0) && marker.rightLine.localPosition == new Vector3(7, 0, 0));
		Marker available = null;
		// OnAvailable hands the marker itself to listeners once it goes out of view.
		marker.OnAvailable.AddListener(m => available = m);
		marker.SendMessage("OnBecameInvisible");
		Assert.Same(marker, available);
	}
}

/*
 * Scene tests for the climbing character and the following camera. Each test starts play and
 * steers the character with Climb, Bump, Drawn or direct taps. It then checks the forces recorded
 * on the body, the static events on CharacterController, the fall state, the pose and the camera
 * position. Event counters are local to each test, so only changes raised inside that test are
 * counted.
 */
using System.Linq;
using UnityEngine;
using Heyzap;
using Xunit;
using CharacterController = SpliteGameCharacter.CharacterController;

public class ClimbTests : SceneTest
{
	/// <summary>
	/// Compares vectors by distance within 0.001, since positions come from float physics and
	/// blending.
	/// </summary>
	static void Near(Vector3 expected, Vector3 actual) => Assert.True((expected - actual).magnitude < 1e-3f, expected + " != " + actual);

	/// <summary>
	/// Reads every relative force pushed on the body so far, in order; each push adds one entry.
	/// </summary>
	Vector2[] Forces() => level.character.GetComponent<Rigidbody2D>().relativeForces.ToArray();

	[Fact]
	public void TapsStartPlayThenPushAlternatelyAndStepsCountAfterTheStartLandings()
	{
		LoadLevel();
		Play();
		int steps = 0;
		CharacterController.OnPlayerFootTouch += c => steps++;
		for (int i = 0; i < 4; i++) level.Climb();
		// The first push is the diagonal start jump of (-150, 150); later pushes alternate
		// sideways at 40 with 120 upward.
		Assert.Equal(new[] { new Vector2(-150, 150), new Vector2(40, 120), new Vector2(-40, 120), new Vector2(40, 120) }, Forces());
		Assert.True(level.gameParams.isPlaying);
		// Foot touches during the start landings raise no step event, so four climbs count four
		// minus numberOfTouchesBeforeStart steps.
		Assert.Equal(4 - level.character.numberOfTouchesBeforeStart, steps);
		Assert.Equal(9f, level.gameParams.currentScore);
	}

	[Fact]
	public void NoPushMidStepWhilePausedOrFalling()
	{
		LoadLevel();
		Play();
		level.Climb();
		for (int i = 0; i < 2; i++) { Input.Tap(); Engine.Step(); }
		// This count is the baseline; the tap while paused and the tap after a fatal bump must not
		// change it.
		Assert.Equal(2, Forces().Length);
		level.character.FootTouch(new Collision2D(Vector2.zero));
		level.gameParams.isPaused = true;
		Input.Tap(); Engine.Step();
		level.gameParams.isPaused = false;
		// Clearing reviwe makes the next bump a real fall instead of a spent revival.
		level.character.reviwe = false;
		level.Bump();
		Input.Tap(); Engine.Step();
		Assert.Equal(2, Forces().Length);
	}

	[Fact]
	public void ARevivingBumpSpendsTheHelmetAndOtherBumpsFallOnceWithHeavyFeetAfterASecond()
	{
		LoadLevel();
		Play();
		level.Climb();
		int revive = 0, bump = 0, foll = 0, folling = 0;
		CharacterController.PlayerAction r = c => revive++, b = c => bump++;
		CharacterController.OnPlayerReviweBump += r;
		CharacterController.OnPlayerHadBump += b;
		CharacterController.OnPlayerFoll += c => foll++;
		level.character.onFolling.AddListener(p => folling++);
		var feet = level.character.leftToe.GetComponent<Rigidbody2D>();
		level.Bump();
		// With reviwe set, the first bump only fires the revive event and leaves the character
		// standing.
		Assert.Equal((1, 0, 0), (revive, bump, foll));
		Assert.False(level.character.isFolling);
		level.Bump();
		// The second bump starts the fall at once, with its sound playing while the feet still
		// have gravity 1.
		Assert.True(level.character.isFolling && level.character.audioSourceFollDown.isPlaying && feet.gravityScale == 1f);
		level.Bump();
		// The third bump during the fall raises nothing; after the extra 0.6 s the feet gravity
		// has risen from 1 to 5.
		Level.Step(0.6f);
		// The events are static, so these handlers are removed to stop them counting in other
		// tests.
		CharacterController.OnPlayerReviweBump -= r;
		CharacterController.OnPlayerHadBump -= b;
		Assert.Equal((1, 1, 1, 1), (revive, bump, foll, folling));
		Assert.Equal(5f, feet.gravityScale);
	}

	[Fact]
	public void DrowningFallsOnceWithoutBumpEvents()
	{
		LoadLevel();
		Play();
		level.Climb();
		int foll = 0, folling = 0;
		CharacterController.OnPlayerFoll += c => foll++;
		level.character.onFolling.AddListener(p => folling++);
		// Two drowning calls give one fall: one OnPlayerFoll, no onFolling call and no fall sound,
		// unlike a bump.
		level.character.Drawn();
		level.character.Drawn();
		Level.Step(1.1f);
		Assert.True(level.character.isFolling && !level.character.audioSourceFollDown.isPlaying);
		Assert.Equal((1, 0), (foll, folling));
		Assert.Equal(5f, level.character.rightToe.GetComponent<Rigidbody2D>().gravityScale);
	}

	[Fact]
	public void ResetPutsTheBodyBackAtRestHiddenAndTheNextRunStartsAfresh()
	{
		LoadLevel();
		Play();
		var c = level.character;
		for (int i = 0; i < 3; i++) level.Climb();
		c.reviwe = false;
		level.Bump();
		Level.Step(1f);
		int resets = 0;
		c.onReset.AddListener(() => resets++);
		// Reset(2) puts the body at height 2 and hides it. It clears the fall, restores the head
		// pose and makes both bodies kinematic with feet gravity back at 1. onReset fires exactly
		// once.
		c.Reset(2f);
		Assert.False(c.gameObject.activeSelf || c.isFolling || resets != 1);
		Near(new Vector3(0, 2, 0), c.transform.position);
		Near(c.headPosition, c.head.transform.localPosition);
		var feet = c.leftToe.GetComponent<Rigidbody2D>();
		Assert.True(feet.isKinematic && c.GetComponent<Rigidbody2D>().isKinematic && feet.gravityScale == 1f);
		c.gameObject.SetActive(true);
		int steps = 0;
		CharacterController.OnPlayerFootTouch += x => steps++;
		// After reset the start landings count again, so three climbs give one step, and the
		// fourth recorded force is a fresh start jump.
		for (int i = 0; i < 3; i++) level.Climb();
		Assert.Equal(1, steps);
		Assert.Equal(new Vector2(-150, 150), Forces()[3]);
	}

	[Fact]
	public void AnimateToIdleBlendsToTheRestPoseAndReportsWhenDone()
	{
		LoadLevel();
		Play();
		level.Climb();
		var c = level.character;
		c.leftToe.transform.localPosition += new Vector3(-1, 0.5f, 0);
		float feetY = c.rightToe.transform.position.y;
		bool? done = null;
		c.AnimateToIdle(ok => done = ok);
		Assert.True(c.GetComponent<Rigidbody2D>().isKinematic && c.rightToe.GetComponent<Rigidbody2D>().isKinematic);
		// 25 frames are not enough and 35 are, so the blend to the idle pose ends between those
		// frame counts.
		Engine.Step(25);
		Assert.Null(done);
		Engine.Step(10);
		Assert.True(done);
		// The body ends at its rest offset, raised by the foot height taken before blending.
		Near(c.bodyPosition + Vector3.up * feetY, c.transform.localPosition);
		Near(c.leftFootPosition, c.leftToe.transform.localPosition);
	}

	[Fact]
	public void ToesAndBodyBendByTheLegsSpreadOnlyWhileNotPaused()
	{
		LoadLevel();
		Play();
		var c = level.character;
		Engine.Step();
		// The toe bend is 0.2 times the leg spread over 4: sqrt(1.25) at rest, and sqrt(7.25) once
		// the right foot moves to (2.5, -1). The body rises 0.02 and then 0.06.
		float bend = 0.2f * (float)System.Math.Sqrt(1.25) / 4;
		Near(Vector3.left * bend, c.leftToe.toe.localPosition);
		Near(Vector3.right * bend, c.rightToe.toe.localPosition);
		Near(Vector3.up * 0.02f, c.body.transform.localPosition);
		c.rightToe.transform.localPosition = new Vector3(2.5f, -1, 0);
		Engine.Step();
		Near(Vector3.left * 0.2f * (float)System.Math.Sqrt(7.25) / 4, c.leftToe.toe.localPosition);
		Near(Vector3.up * 0.06f, c.body.transform.localPosition);
		level.gameParams.isPaused = true;
		c.rightToe.transform.localPosition = c.rightFootPosition;
		// While paused the pose is not updated, so the body keeps 0.06 even though the foot went
		// back.
		Engine.Step();
		Near(Vector3.up * 0.06f, c.body.transform.localPosition);
	}

	[Fact]
	public void TheCameraSizesByAspectRisesOnlyAndRaisesDeathOncePerLife()
	{
		LoadLevel();
		// The orthographic size is 4.7 divided by the 0.5625 aspect, about 8.36, and the camera
		// starts at y 3.
		Assert.Equal(4.7f / 0.5625f, level.cam.orthographicSize, 4);
		Near(new Vector3(0, 3, -10), level.cam.transform.position);
		Play();
		for (int i = 0; i < 4; i++) level.Climb();
		// The low climb does not pull the camera down: it settles at the highest step, 9, plus the
		// offset of 3.
		level.Climb(-6f);
		Level.Step(2f);
		Assert.Equal(9f + 3f, level.cam.transform.position.y, 2);
		int died = 0;
		level.cameraFollow.onPlayerDie.AddListener(() => died++);
		var body = level.character.GetComponent<Collider2D>();
		level.cam.gameObject.SendMessage("OnTriggerEnter2D", body);
		level.cam.gameObject.SendMessage("OnTriggerEnter2D", body);
		// Two trigger hits and a direct PlayerDie raise the death event once per life; Restet(5)
		// puts the camera at 5 plus 3 and arms it again.
		level.cameraFollow.PlayerDie();
		Assert.Equal(1, died);
		Assert.False(level.gameParams.isPlaying);
		level.cameraFollow.Restet(5f);
		Near(new Vector3(0, 8, -10), level.cam.transform.position);
		level.cam.gameObject.SendMessage("OnTriggerEnter2D", body);
		Assert.Equal(2, died);
	}

	[Theory]
	[InlineData(false, true, true, 10f, true, "revive")]
	[InlineData(true, true, true, 10f, true, "tutorial")]
	[InlineData(false, false, true, 10f, true, "die")]
	[InlineData(false, true, false, 10f, true, "die")]
	[InlineData(false, true, true, 9.9f, true, "die")]
	[InlineData(false, true, true, 10f, false, "die")]
	public void DeathOffersARevivalOnlyWithTheOptionAnAdAScoreOfTenAndAConnection(bool tutorial, bool reviwe, bool ad, float score, bool online, string expected)
	{
		// The tutorial flag wins over a revival; without reviwe, an ad, a score of at least 10 or
		// a connection, the player simply dies.
		LoadLevel();
		// Showing the incentivized ad beforehand leaves none ready, which counts as no ad.
		if (!ad) HZIncentivizedAd.Show();
		var p = level.gameParams;
		(p.tutorial, p.reviwe, p.currentScore) = (tutorial, reviwe, score);
		if (!online) Application.internetReachability = NetworkReachability.NotReachable;
		string got = "";
		level.cameraFollow.onPlayerReviwe.AddListener(() => got += "revive");
		level.cameraFollow.onPlayerDieTutorial.AddListener(() => got += "tutorial");
		level.cameraFollow.onPlayerDie.AddListener(() => got += "die");
		SpliteGameCharacter.CameraFollow.onPlayerDieAction += () => got += "!";
		level.cameraFollow.PlayerDie();
		// Only a plain death also raises the static onPlayerDieAction, appended here as "!".
		Assert.Equal(expected == "die" ? "die!" : expected, got);
	}

	[Fact]
	public void PlayAimsTheCameraAtTheTutorialOrPlayPlaceAndRestetGoesBackToTheStart()
	{
		LoadLevel();
		level.gameParams.tutorial = true;
		Play();
		Level.Step(2f);
		// In the tutorial the camera goes to y 1; Restet returns it to the start height of 3.
		Assert.Equal(1f, level.cam.transform.position.y, 2);
		level.cameraFollow.Restet();
		Level.Step(2f);
		Assert.Equal(3f, level.cam.transform.position.y, 2);
		level.gameParams.tutorial = false;
		level.cameraFollow.offset = Vector3.zero;
		// ChangeOffset with the tutorial off sets the offset to playPosition.
		level.cameraFollow.ChangeOffset();
		Assert.Equal(level.cameraFollow.playPosition, level.cameraFollow.offset);
	}
}

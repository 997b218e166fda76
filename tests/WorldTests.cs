/*
 * Checks the pieces of the world that depend on height by moving the camera to set heights. These
 * are space and the planets, black holes, rain, sky and balloon motion. It also checks the tilt
 * and device-motion components, which are built on an empty engine.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class WorldTests : SceneTest
{
	/// <summary>
	/// Moves the camera by the gap between the target and its play position, then steps 2 s of game
	/// time so the scene catches up with the new height.
	/// </summary>
	void CameraTo(float y)
	{
		level.cameraFollow.SetVerticalPosition(Vector3.up * (y - level.cameraFollow.playPosition.y));
		Level.Step(2f);
	}

	[Fact]
	public void AStepPastTheCosmosStartBringsSpaceOnceAndPlacesThePlanetsAboveItAndRecyclesThoseLeftBelow()
	{
		LoadLevel();
		Play();
		var pm = level.planets;
		// Space starts at 10: four climbs stay below it and seven pass it.
		level.gameParams.cosmosStartPoint = 10f;
		int reached = 0;
		PlanetsManager.PlanetsDelegate r = () => reached++;
		// The handler is removed right after the climbs, because the static event outlives the
		// level.
		PlanetsManager.onCosmosReached += r;
		var stars = pm.starFields[0].transform;
		// Moved off zero so the reset at the cosmos start can be seen.
		stars.localPosition = Vector3.up * 7;
		for (int i = 0; i < 4; i++) level.Climb();
		Assert.False(pm.gameObject.activeSelf);
		for (int i = 0; i < 3; i++) level.Climb();
		PlanetsManager.onCosmosReached -= r;
		Assert.True(pm.gameObject.activeSelf);
		Assert.Equal(1, reached);
		Assert.True(stars.localPosition == Vector3.zero);
		// The planets stack 10 apart, starting at 21.
		Assert.Equal(new[] { 21f, 31f, 41f, 51f }, pm.planets.Select(p => p.transform.position.y));
		Assert.All(pm.planets, p => Assert.Same(p.sprites[p.planetNumber], p.GetComponent<SpriteRenderer>().sprite));
		CameraTo(35f);
		// At camera height 35 the star material's opacity reads 0.25.
		Assert.Equal(0.25f, pm.starMaterial.GetFloat("_Opacity"), 2);
		level.Visibility();
		// The planet at 21, now below the view, moves to 61, 10 above the highest. It takes a
		// number other than that of the planet at 51.
		Assert.Equal(new[] { 61f, 31f, 41f, 51f }, pm.planets.Select(p => p.transform.position.y));
		Assert.NotEqual(pm.planets[3].planetNumber, pm.planets[0].planetNumber);
	}

	[Fact]
	public void NoPlanetSharesTheSpriteOfTheOnePlacedBeforeItAndAllSixAreUsed()
	{
		LoadLevel();
		var pm = level.planets;
		var order = new List<int>();
		for (int i = 0; i < 60; i++)
		{
			// Every third step resets all four planets; the others re-place one planet, planets[i
			// % 4], so i = 1 and 2 re-place planets 1 and 2. The order list records numbers in the
			// order they are placed.
			if (i % 3 == 0) pm.Reset();
			else pm.AddPlanet(pm.planets[i % 4]);
			order.AddRange(i % 3 == 0 ? pm.planets.Select(p => p.planetNumber) : new[] { pm.planets[i % 4].planetNumber });
		}
		// No two numbers in a row repeat, even across resets, and all six appear.
		Assert.All(Enumerable.Range(1, order.Count - 1), i => Assert.NotEqual(order[i - 1], order[i]));
		Assert.Equal(6, order.Distinct().Count());
	}

	[Fact]
	public void BlackHolesComeAfterTwoIntervalsStayTheirDistanceRecurAnIntervalOnAndHideOnReset()
	{
		LoadLevel();
		Play();
		var hole = level.blackHoles.blackHole.gameObject;
		// Heights are checked in order: the hole shows from just past 200 to before 222, then
		// stays hidden until just past 270.
		foreach (var (y, shown) in new[] { (199f, false), (202f, true), (219f, true), (222f, false), (269f, false), (272f, true) })
		{
			CameraTo(y);
			Assert.Equal(shown, hole.activeSelf);
		}
		// The second hole sits at about 281.
		Assert.InRange(hole.transform.position.y, 280f, 282f);
		level.gameParams.isPaused = true;
		// While the game is paused, the hole does not hide at 295.
		CameraTo(295f);
		Assert.True(hole.activeSelf);
		level.cameraFollow.Restet();
		// After both resets, the first hole returns at the same height, 202.
		level.blackHoles.Reset(true);
		level.gameParams.isPaused = false;
		CameraTo(199f);
		Assert.False(hole.activeSelf);
		CameraTo(202f);
		Assert.True(hole.activeSelf);
	}

	[Fact]
	public void RainComesByCameraHeightAndEachEndIsCountedAndAnnounced()
	{
		LoadLevel();
		Play();
		var ended = new List<int>();
		CloudsManager.RainAction a = m => ended.Add(m.rainCount);
		CloudsManager.OnRainEnded += a;
		// Rain shows from just past 40 to before 62, and again from just past 120 until before
		// 142.
		foreach (var (y, rain) in new[] { (39f, false), (42f, true), (59f, true), (62f, false), (119f, false), (122f, true), (142f, false) })
		{
			CameraTo(y);
			Assert.Equal(rain, level.clouds.rain.activeSelf);
		}
		CloudsManager.OnRainEnded -= a;
		// Each end reports the running count, 1 then 2.
		Assert.Equal(new[] { 1, 2 }, ended);
		CameraTo(202f);
		Assert.True(level.clouds.rain.activeSelf);
		level.cameraFollow.Restet();
		level.clouds.Reset();
		Assert.False(level.clouds.rain.activeSelf);
		// Reset stops the rain and clears the count, so rain starts at 42 again.
		Assert.Equal(0, level.clouds.rainCount);
		CameraTo(42f);
		Assert.True(level.clouds.rain.activeSelf);
	}

	[Fact]
	public void TheSkyTheStarsAndAnAchievementBalloonMoveWithTheCameraAndTime()
	{
		LoadLevel();
		Play();
		var sky = level.sky;
		CameraTo(40f);
		// At camera height 40 the sky sits at 20.
		Assert.Equal(20f, sky.transform.position.y, 2);
		CameraTo(100f);
		Assert.False(sky.enabled);
		// By camera height 100 the sky stops following and rests near 30.
		Assert.InRange(sky.transform.position.y, 28.5f, 31f);
		Die();
		level.retry.Invoke();
		CameraTo(40f);
		// After a death and a retry, the sky follows the same height rule again.
		Assert.Equal(20f, sky.transform.position.y, 2);
		level.planets.Reset(true);
		Engine.Step();
		// The rotator turns 10 degrees per second of game time, wrapped at 360.
		Assert.Equal(Time.time * 10f % 360f, level.planets.GetComponentInChildren<Rotator>().transform.eulerAngles.z, 1);
		var baloon = level.achivments.baloons[0];
		baloon.Activate("Climb 50 ft", 40f);
		// A second Activate while the balloon is up is ignored, so the text keeps the first
		// message.
		baloon.Activate("Reach space", 40f);
		// The balloon starts 2 above the given height of 40 and settles at 40 within 2 s.
		Assert.True(baloon.transform.position == new Vector3(4.7f, 42f, 0.1f));
		Assert.DoesNotContain("space", baloon.textField.text);
		Level.Step(2f);
		Assert.Equal(40f, baloon.transform.position.y, 1);
		Level.Step(10f);
		// It is still shown 12 s after activation and gone by 14 s.
		Assert.True(baloon.gameObject.activeSelf);
		Level.Step(2f);
		Assert.False(baloon.gameObject.activeSelf);
	}

	[Fact]
	public void TiltAndDeviceMotionMoveTheirObjects()
	{
		Transform arm = null, toe = null, leg = null, panel = null, shifted = null;
		RectTransform ui = null;
		Engine.Build(() =>
		{
			arm = new GameObject("Arm").AddComponent<LockAngles>().transform;
			var t = new GameObject("Toe").AddComponent<Toe>();
			(toe, leg) = (t.transform, t.leg = new GameObject("Leg").transform);
			shifted = new GameObject("Parallax").AddComponent<AccelerationOffset>().transform;
			// With a ratio of 2 and gravity x of 0.5, x shifts from 1 to 0 while y stays 1.
			shifted.GetComponent<AccelerationOffset>().offsetRato = 2f;
			shifted.localPosition = new Vector3(1, 1, 0);
			panel = new GameObject("Panel").AddComponent<MotionUpdater>().transform;
			panel.GetComponent<MotionUpdater>().offset = new Vector2(2, 3);
			panel.localPosition = new Vector3(1, 1, 5);
			ui = new GameObject("UI").AddComponent<RectTransform>();
			ui.gameObject.AddComponent<MotionUpdaterUI>().offset = new Vector2(0.1f, 0.2f);
			new GameObject("Effect").AddComponent<UIMotionEffect>();
		});
		arm.localEulerAngles = Vector3.forward * -10;
		toe.eulerAngles = Vector3.forward * 40;
		leg.eulerAngles = Vector3.forward * 10;
		Input.gyro.gravity = new Vector3(0.5f, -1, 0);
		Engine.Step(2);
		// A local angle of -10 ends at 90, and a toe at 40 over a leg at 10 ends at 0. Set to 60,
		// and to 40 over 40, both stay where they are.
		Assert.Equal(90f, arm.localEulerAngles.z, 3);
		Assert.Equal(0f, toe.eulerAngles.z, 3);
		Assert.True(Input.gyro.enabled && shifted.localPosition == new Vector3(0, 1, 0));
		arm.localEulerAngles = Vector3.forward * 60;
		toe.eulerAngles = leg.eulerAngles = Vector3.forward * 40;
		Engine.Step(2);
		Assert.Equal(60f, arm.localEulerAngles.z, 3);
		Assert.Equal(40f, toe.eulerAngles.z, 3);
		UIMotionEffect.onMotionUpdate(new Vector2(1, 1));
		// A motion of (1, 1) with offset (2, 3) moves the panel from (1, 1, 5) to (3, -2, 0). The
		// UI pivot becomes (0.6, 0.7) from its offset (0.1, 0.2).
		Assert.True(panel.localPosition == new Vector3(3, -2, 0));
		Assert.True(ui.pivot == new Vector2(0.6f, 0.7f));
		panel.gameObject.SetActive(false);
		UIMotionEffect.onMotionUpdate(new Vector2(-1, 0));
		// An inactive panel ignores the next motion update.
		Assert.True(panel.localPosition == new Vector3(3, -2, 0));
		// No component threw during any frame.
		Assert.Empty(Engine.exceptions);
	}
}

/*
 * Checks that saved GameSettings are read into the game parameters, game manager and achievement
 * data at load, and that SavePrefs writes them back. It also covers the revive flag, pausing, the
 * underwater audio snapshots and both reset paths. GameSettings keeps its values in PlayerPrefs,
 * which SceneTest points at a fresh file for each test.
 */
using System;
using UnityEngine;
using Xunit;

public class ProgressTests : SceneTest
{
	[Fact]
	public void TheGameStartsFromTheSavedProgressAndSavesItBack()
	{
		GameSettings.bestScore = 42.5f;
		GameSettings.numberOfStars = 17;
		GameSettings.noAds = GameSettings.isLiked = true;
		GameSettings.SFXVolume = -10;
		GameSettings.MusicVolume = -20;
		GameSettings.currentFeetAchivment = 1;
		GameSettings.achivmentStars = 5;
		LoadLevel();
		var p = level.gameParams;
		var gm = level.gameManager;
		// isRated and allCharacters were never set, so they load as false.
		Assert.Equal((42.5f, 17, true, false, true, false), (p.bestScore, p.numberOfStars, p.noAds, p.isRated, p.isLiked, p.allCharacters));
		Assert.Equal((-10f, -20f, 1, 5), (gm.SFXVolume, gm.MusicVolume, level.achivmentsData.currentFeetAchivment, level.achivmentsData.achivmentStars));
		p.numberOfStars = 30;
		p.isRated = true;
		gm.SFXVolume = -5;
		level.achivmentsData.currentWaterAchivment = 1;
		gm.SavePrefs();
		// MusicVolume was not changed after load, so SavePrefs writes back the loaded -20.
		Assert.Equal((30, true, -5f, -20f, 1), (GameSettings.numberOfStars, GameSettings.isRated, GameSettings.SFXVolume, GameSettings.MusicVolume, GameSettings.currentWaterAchivment));
	}

	[Fact]
	public void DecliningTheReviveSpendsItAndRetryGivesItBack()
	{
		LoadLevel();
		Play();
		level.declineRevive.Invoke();
		Assert.False(level.gameParams.reviwe);
		level.retry.Invoke();
		Assert.True(level.gameParams.reviwe);
	}

	[Fact]
	public void SuspendingMutesAndStopsTimeAndResumingRunsAtOneAndAHalf()
	{
		LoadLevel();
		var gm = level.gameManager;
		gm.SuspendGame(true);
		// Suspending sets timeScale to 0 and the system volume to -80.
		Assert.Equal((0f, -80f), (Time.timeScale, gm.SystemVolume));
		gm.SuspendGame(false);
		// Resuming does not restore 1; it sets timeScale to 1.5.
		Assert.Equal((1.5f, 0f), (Time.timeScale, gm.SystemVolume));
	}

	[Fact]
	public void UnderWaterSwitchesBetweenTheTwoSnapshotsAtOnce()
	{
		LoadLevel();
		var gm = level.gameManager;
		gm.IsUnderWater(true);
		Assert.Equal(new[] { gm.defaultSnepshut, gm.underwaterSnepshut }, gm.mixer.snapshots);
		Assert.Equal(new[] { 0f, 1f }, gm.mixer.weights);
		// A zero transition time makes the switch immediate. The weights follow snapshot order,
		// default then underwater.
		Assert.Equal(0f, gm.mixer.transitionTime);
		gm.IsUnderWater(false);
		Assert.Equal(new[] { 1f, 0f }, gm.mixer.weights);
	}

	[Fact]
	public void ResettingTheParametersClearsScoresAndStarsAndSavesThem()
	{
		GameSettings.bestScore = 80;
		GameSettings.numberOfStars = 40;
		GameSettings.noAds = true;
		LoadLevel();
		var p = level.gameParams;
		p.currentScore = 12;
		p.showGiftCount = 3;
		p.isPlaying = true;
		p.Reset();
		// Reset sets showGiftCount to 9 and leaves the game paused and not playing.
		Assert.Equal((0f, 0f, 0, 9, true, false), (p.currentScore, p.bestScore, p.numberOfStars, p.showGiftCount, p.isPaused, p.isPlaying));
		// The best score and stars are saved as zero, but noAds survives the reset.
		Assert.Equal((0f, 0, true), (GameSettings.bestScore, GameSettings.numberOfStars, GameSettings.noAds));
	}

	[Fact]
	public void SettingsReadDefaultsUntilSavedAndAgainAfterReset()
	{
		void Defaults()
		{
			Assert.Equal((0f, 0, 0, 0f), (GameSettings.bestScore, GameSettings.numberOfStars, GameSettings.currentCosmosAchivment, GameSettings.MusicVolume));
			// Unset keys give these defaults: firstRun true, character char_1 and a reward time of
			// 0.
			Assert.Equal((false, false, true, "char_1", 0L), (GameSettings.noAds, GameSettings.isLiked, GameSettings.firstRun, GameSettings.currentCharacterId, GameSettings.lastRewardTime));
		}
		Defaults();
		long cooldownEnd = DateTime.Now.AddMinutes(30).ToFileTime();
		GameSettings.lastRewardTime = cooldownEnd;
		GameSettings.firstRun = false;
		GameSettings.noAds = true;
		GameSettings.currentCharacterId = "char_2";
		// Written as 2, isLiked still reads as false, so it is not just any nonzero value.
		PlayerPrefs.SetInt("isLiked", 2);
		Assert.Equal((cooldownEnd, false, true, "char_2", false), (GameSettings.lastRewardTime, GameSettings.firstRun, GameSettings.noAds, GameSettings.currentCharacterId, GameSettings.isLiked));
		GameSettings.Reset();
		Defaults();
	}
}

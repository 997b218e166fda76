/*
 * Drives the reward, social and purchase UI through the loaded level. It covers each gift panel's
 * text and one-time button action, Facebook connect linking a Parse user, rewarded video success,
 * failure and cooldown, store buys and restores, and the star counter. Granted stars must show
 * both in the game parameters and in GameSettings, so each path is checked on both sides. Restarts
 * use Engine.Reset and LoadLevel while the player prefs file stays, which shows what survives a
 * restart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Facebook.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RewardTests : SceneTest
{
	[Fact]
	public void EveryRewardPanelShowsItsTextAndItsButtonRunsItsActionOnce()
	{
		LoadLevel();
		var p = level.gameParams;
		var gifts = level.gifts;
		var snowman = level.skins.characters[3];
		level.achivmentsData.achivmentStars = 15;
		// A signed-in Facebook account is in place before the panels run.
		FB.Account = ("fb_100", "Alex");
		FB.LogInWithReadPermissions();
		// Each row gives how to open the panel, the panel, its expected text and the stars its
		// button adds. Gift 40.4 shows as 40 and adds 40.
		var panels = new (Action show, MonoBehaviour panel, string text, int stars)[]
		{
			(() => gifts.ShowAchivments(15), gifts.achivments, "Achievements: 15", 15),
			(() => gifts.ShowVideoGift(25), gifts.videoGift, "Earn: 25", 25),
			(() => gifts.ShowGiftBox(40.4f), gifts.giftBox, "Gift: 40", 40),
			(() => gifts.ShowBestScore(352), gifts.bestScore, "Best Score: 352", 0),
			(() => gifts.ShowCharUnlock(snowman), gifts.charUnlock, "Unlock: Snowman", 0),
			(gifts.ShowRateUs, gifts.rateUs, "Rate Us: 100", 100),
			(gifts.ShowLikeUs, gifts.likeUs, "Like Us: 200", 200),
		};
		foreach (var (show, panel, text, stars) in panels)
		{
			int before = p.numberOfStars;
			show();
			Assert.True(gifts.gameObject.activeSelf && panel.gameObject.activeSelf);
			Assert.Equal(text, panel.GetComponentInChildren<TextMeshProUGUI>().text);
			// Pressed twice in one frame, the action must still run once: stars rise by the row's
			// amount, not double.
			gifts.button.Press();
			gifts.button.Press();
			Engine.Step();
			Assert.False(panel.gameObject.activeSelf);
			Assert.Equal(before + stars, p.numberOfStars);
			Assert.Equal(p.numberOfStars, GameSettings.numberOfStars);
			gifts.Deactivate();
		}
		// Claiming the achievement panel spends all 15 achievement stars.
		Assert.Equal(0, level.achivmentsData.achivmentStars);
		Assert.True(snowman.open);
		// The unlocked snowman becomes the current character, with id char_15.
		Assert.Equal("char_15", level.skins.currentCharacterId);
		Assert.True(p.isRated && p.isLiked && GameSettings.isRated && GameSettings.isLiked);
		Assert.Equal(gifts.likeUs.pageURL, Application.lastOpenedURL);

		gifts.ShowGiftBox(40);
		gifts.Deactivate();
		gifts.button.onClick.Invoke();
		Assert.False(gifts.gameObject.activeSelf);
		// The loop adds 15 + 25 + 40 + 100 + 200 = 380. After Deactivate, a click on the shared
		// button adds nothing and keeps the holder closed.
		Assert.Equal(380, p.numberOfStars);
	}

	[Fact]
	public void FacebookConnectLogsInLinksTheCloudUserAndOpensTheFacebookCharacter()
	{
		LoadLevel();
		level.gifts.ShowFbConnect();
		Assert.Equal("Connect with Facebook", level.gifts.fbConnect.textField.text);
		level.gifts.button.Press();
		// No account is set yet, so the login gives no user and the panel stays up.
		Level.Step(1f);
		Assert.True(level.gifts.fbConnect.gameObject.activeSelf);

		FB.Account = ("fb_100", "Alex");
		level.gifts.Deactivate();
		level.gifts.ShowFbConnect();
		level.gifts.button.Press();
		Level.StepUntil(() => level.socialDatabase.parseUser != null && !level.gifts.fbConnect.gameObject.activeSelf);
		var user = level.socialDatabase.parseUser;
		Assert.Equal(("fb_100", "Alex"), (user.facebookID, user.firstName));
		// The server's _User table holds exactly one object, the linked user.
		Assert.Equal(user.ObjectId, Parse.ParseServer.Objects["_User"].Keys.Single());
		Assert.Equal(user.ObjectId, level.socialDatabase.parseUserID);
		Assert.True(level.skins.characters[2].open);
		Assert.False(level.gifts.fbConnect.gameObject.activeSelf);
	}

	[Fact]
	public void AVideoGiftWithNoAdReadyFailsAndStaysUp()
	{
		LoadLevel();
		// No ad has been fetched, so the press below fails once, grants nothing and leaves the
		// panel up. After Fetch, the same press credits 25.
		Heyzap.HZIncentivizedAd.Show();
		int failed = 0;
		level.gifts.videoGift.onFailed.AddListener(() => failed++);
		level.gifts.ShowVideoGift(25);
		level.gifts.button.Press();
		Assert.Equal((1, 0), (failed, level.gameParams.numberOfStars));
		Assert.True(level.gifts.videoGift.gameObject.activeSelf);
		Heyzap.HZIncentivizedAd.Fetch();
		level.gifts.button.Press();
		Assert.Equal(25, level.gameParams.numberOfStars);
	}

	[Fact]
	public void AWatchedVideoCreditsStarsAndStartsAThirtyMinuteCooldownThatSurvivesARestart()
	{
		LoadLevel();
		Assert.True(level.watchVideo.playGraphics.activeSelf);
		var press = level.watchVideo.GetComponent<Button>();
		press.Press();
		// Two presses in one frame still credit 10 only once.
		press.Press();
		Engine.Step();
		Assert.Equal((10, 10, "10"), (level.gameParams.numberOfStars, GameSettings.numberOfStars, level.starCounter.starField.text));
		for (int restart = 0; restart < 2; restart++)
		{
			// The second pass reloads the level on a reset engine with the same prefs, so the
			// cooldown must come back from the saved reward time.
			if (restart == 1) { Engine.Reset(); LoadLevel(); }
			Assert.False(level.watchVideo.playGraphics.activeSelf || level.watchVideo.GetComponent<Button>().interactable);
			// A 30 minute cooldown shows as 29:5x a few seconds after it starts.
			Assert.StartsWith("29:5", level.watchVideo.counterField.text);
		}
		var watch = level.watchVideo;

		// The saved reward time is a wall-clock file time 0.3 s ahead, so the wait below is a real
		// 0.4 s sleep and not only game steps. The object is switched off and on before the wait,
		// and 1.1 s of game time follows it.
		GameSettings.lastRewardTime = DateTime.UtcNow.AddSeconds(0.3).ToFileTime();
		watch.gameObject.SetActive(false);
		watch.gameObject.SetActive(true);
		Thread.Sleep(400);
		Level.Step(1.1f);
		Assert.True(watch.playGraphics.activeSelf);
		Assert.False(watch.counterField.gameObject.activeSelf);
		Assert.True(watch.GetComponent<Button>().interactable);
	}

	[Fact]
	public void ABuyOnTheUnpaidStoreShowsProgressThenFailsOnceAndGrantsNothing()
	{
		LoadLevel();
		var buy = level.shop.buttons[0];
		int fails = 0;
		buy.OnPurchaseFail.AddListener(() => fails++);
		// Two rounds show that the buy recovers and can fail again. While pending, progress is up
		// and the button is off; after 0.5 s both are back, with one more fail counted.
		for (int i = 1; i <= 2; i++)
		{
			buy.GetComponent<Button>().Press();
			Assert.True(buy.progressGraphic.activeSelf);
			Assert.False(buy.buttonGraphic.activeSelf || buy.GetComponent<Button>().interactable);
			Level.Step(0.5f);
			Assert.False(buy.progressGraphic.activeSelf);
			Assert.True(buy.buttonGraphic.activeSelf && buy.GetComponent<Button>().interactable);
			Assert.Equal(i, fails);
		}
		// A failed buy grants no ad removal and keeps the item on offer.
		Assert.False(level.gameParams.noAds || GameSettings.noAds);
		Assert.NotNull(level.shop.noAdsItem);
	}

	[Fact]
	public void APaidPurchaseGrantsItAndDropsItsItemAndRestoreGrantsItAgain()
	{
		// The combined product is marked as paid before loading.
		AppStore.Store.MarkPaid("characters_and_ads");
		LoadLevel();
		for (int restart = 0; restart < 2; restart++)
		{
			// Button 1 buys on the first pass. On the second pass, after the grant was reset,
			// button 2 must grant the same again.
			level.shop.buttons[restart == 0 ? 1 : 2].GetComponent<Button>().Press();
			Level.Step(0.5f);
			Assert.True(level.gameParams.noAds && GameSettings.noAds && level.gameParams.allCharacters && GameSettings.allCharacters);
			Assert.All(level.skins.characters, c => Assert.True(c.open));
			// Granted items are destroyed, so Unity's == null is true for them.
			Assert.True(level.shop.noAdsItem == null && level.shop.charactersAndAdsItem == null);
			Engine.Reset();
			LoadLevel();
			// After a restart the items stay gone, because the grant was saved.
			Assert.True(level.shop.noAdsItem == null && level.shop.charactersAndAdsItem == null);
			GameSettings.Reset();
			Engine.Reset();
			LoadLevel();
			// GameSettings.Reset clears the grant, so the next pass starts without it.
			Assert.False(level.gameParams.noAds);
		}
	}

	[Fact]
	public void ReceivedCoinsAreCreditedSavedAndCountedUpInStepsToTheTotal()
	{
		GameSettings.numberOfStars = 19;
		LoadLevel();
		Assert.Equal("19", level.starCounter.starField.text);
		// 19 + 11.6 = 30.6, which is saved at once as 31.
		level.starCounter.ResiveCoins(11.6f);
		Assert.Equal(31, GameSettings.numberOfStars);
		var shown = new List<string> { level.starCounter.starField.text };
		for (int i = 0; i < 90; i++, Engine.Step())
			if (shown.Last() != level.starCounter.starField.text) shown.Add(level.starCounter.starField.text);
		// The display counts up by 2 from 19 and then jumps to the total, 31.
		Assert.Equal(new[] { "21", "23", "25", "27", "31" }, shown.Skip(1));
	}
}

/*
 * Seeds the local server with a user and three friends, registers the scenes, then loads the
 * splash and steps frames until Level.Current holds the built level. Main then drives one session
 * in sections: social login, the character carousel, 140 climbs, bumps and death, reward pop-ups,
 * the shop, a second run and logout. After each action it prints the state it reads back. Climb,
 * Pop, Current, Skins, Menu and Shown all work on the static level, so they are usable only once
 * it is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Facebook.Unity;
using Parse;
using SpliteGameCharacter;
using CharacterController = SpliteGameCharacter.CharacterController;

// The start: boots the splash scene, which loads "Level", then plays one scripted session through the
// game's own flow, doing the part of the engine's physics, rendering and player, and prints what happens.
public static class Program
{
	/// <summary>
	/// Set once, after the splash has handed over to the level.
	/// </summary>
	static Level level;
	/// <summary>
	/// Balloons already reported. An entry is removed when its balloon hides, so the next showing
	/// is reported again.
	/// </summary>
	static readonly HashSet<GameObject> seen = new HashSet<GameObject>();

	public static void Main()
	{
		Console.WriteLine("Player prefs: " + PlayerPrefs.path);
		// Runs before any scene loads, so the user and friends exist before the level logs in.
		SeedServer();
		Level.Register();
		SceneManager.LoadScene("Splash");
		Engine.Step();
		Say("Splash: logo " + UnityEngine.Object.FindObjectOfType<UIScale>().logo.texture.name + " for a display of " + Screen.dpi + " dpi");
		// 1.1 seconds is 66 frames, enough for the logo to begin fading. The next 3.1 seconds (186
		// frames) let the level load.
		Level.Step(1.1f);
		Say("Logo fading out: " + UnityEngine.Object.FindObjectOfType<Loader>().anim.IsPlaying("FadeOut"));
		Level.Step(3.1f);
		level = Level.Current;
		var p = level.gameParams;
		Say("Level loaded: best score " + p.bestScore + " ft, " + p.numberOfStars + " stars, language " + PlayerPrefs.GetString("RegionName"));

		Say("-- Facebook connect pop-up");
		// The account id matches the facebookID of the user seeded in SeedServer, so login finds
		// that record.
		FB.Account = ("fb_100", "Alex");
		Pop(level.gifts.ShowFbConnect);
		// Waits up to the default ten seconds for the user, three avatar ids and at least one
		// visible friend marker.
		Level.StepUntil(() => level.socialDatabase.parseUser != null && Avatars.Instance.links.Length == 3 && level.friends.markers.Any(m => m.gameObject.activeSelf));
		var user = level.socialDatabase.parseUser;
		Say("Logged in as " + user.firstName + " (" + level.socialDatabase.parseUserID + "); cloud keeps " + user.stars + " stars, best " + user.score + " ft");
		Say("Friends: " + string.Join(", ", level.socialDatabase.friendArray.Select(f => f.firstName + " " + f.score + " ft")) + "; avatars " + Avatars.Instance.avatarDictionary.Count);
		foreach (var marker in level.friends.markers.Where(m => m.gameObject.activeSelf))
			Say("  marker \"" + marker.textField.text + "\" at " + marker.transform.position.y + " ft, avatar " + (marker.avatarRenderer.sprite != null));
		level.parse.PushMessageToGameCenter("Alex is climbing", new List<string> { Social.localUser.id });
		Say("Push received and handed to the device: " + string.Join(", ", AndroidJavaObject.calls.Distinct()));

		Say("-- Characters");
		Level.Step(1f);
		Say("Menu: carousel shows " + Current().name + " (open " + Current().open + "), " + Menu());
		level.selector.MoveRight();
		Level.Step(1f);
		Say("Moved right: " + Current().name + " (open " + Current().open + ", price " + Current().price + ")");
		level.selector.MoveLeft();
		Level.Step(1f);
		Say("Moved left: " + Current().name + "; starting the game");
		level.play.Invoke();
		Engine.Step();
		Say("Playing " + level.skins.currentCharacterId + ", controls bound: " + (level.character.gameObject.activeSelf) + ", helmet on: " + level.character.reviwe);

		Say("-- Climb");
		CharacterController.OnPlayerFirstPush += c => Say("First push: play starts");
		CloudsManager.OnRainEnded += m => Say("Rain " + m.rainCount + " ended at " + (int)level.cam.transform.position.y + " ft");
		FriendScoreUIManager.onFriendPass += m => Say("Passed a friend (" + m.friendPassd + " in this run)");
		PlanetsManager.onCosmosReached += () => Say("Space reached: planets " + string.Join(", ", level.planets.planets.Select(pl => pl.planetNumber + " at " + pl.transform.position.y)));
		// Each climb lifts the body 2.5 units, so 140 climbs add 350. The fourth climb (i == 3)
		// checks the first-step fades. Every twentieth climb (i = 19, 39, … 139) prints the score,
		// seven times in all.
		for (int i = 0; i < 140; i++)
		{
			Climb();
			if (i == 3) Say("Markers " + Shown(level.markers.geometryMaterial.color.a) + ", goals panel " + Shown(level.achivments.graphicMaterial.GetFloat("_Opacity")));
			if (i % 20 == 19) Say("Score " + (int)p.currentScore + " ft, camera at " + (int)level.cam.transform.position.y);
		}

		Say("-- Bumps");
		level.Bump();
		var helmet = UnityEngine.Object.FindObjectOfType<HelmetController>();
		Say("Revive bump: helmet flying off " + (helmet != null && helmet.gameObject.activeSelf) + ", still climbing " + !level.character.isFolling);
		Climb();
		// Added before the second bump so that a revive offer is printed when it happens.
		level.cameraFollow.onPlayerReviwe.AddListener(() => Say("Revive offered at " + (int)p.currentScore + " ft"));
		level.Bump();
		Say("Second bump: falling " + level.character.isFolling);
		Level.Step(1.2f);
		// Moving the body 30 units down and sending the trigger to the camera stand in for the
		// physics contact of the fall.
		level.character.transform.position += Vector3.down * 30;
		level.cam.gameObject.SendMessage("OnTriggerEnter2D", level.character.GetComponent<Collider2D>());
		Engine.Step();
		Say("Revive declined");
		level.declineRevive.Invoke();
		Engine.Step();
		// DefaultIfEmpty yields 0 when no leaderboard score was posted.
		Say("Died: best score " + (int)p.bestScore + " ft saved " + (int)GameSettings.bestScore + ", cloud " + (int)user.score + ", leaderboard " + UnityEngine.SocialPlatforms.LocalPlatform.scores.Select(s => s.value).DefaultIfEmpty().Max());
		Level.Step(0.6f);
		Say("The played character flew out: " + Skins() + " skins left");

		Say("-- Reward pop-ups");
		var d = level.achivmentsData;
		// The sum of the star rewards of those of the four current goals that are achieved.
		int reached = new[] { d.feets, d.water, d.friends, d.cosmos }.Where(g => g.achived).Sum(g => g.numberOfStars);
		Pop(() => level.gifts.ShowAchivments(reached));
		Pop(() => level.gifts.ShowVideoGift(25));
		Pop(() => level.gifts.ShowGiftBox(42));
		Pop(() => level.gifts.ShowBestScore(p.bestScore));
		Pop(() => level.gifts.ShowCharUnlock(level.skins.characters[3]));
		Say("  " + level.skins.characters[3].name + " open: " + level.skins.characters[3].open);
		Pop(level.gifts.ShowRateUs);
		Say("  opened " + Application.lastOpenedURL + ", rated " + p.isRated);
		Pop(level.gifts.ShowLikeUs);
		Say("  opened " + Application.lastOpenedURL + ", liked " + p.isLiked);
		var watch = level.watchVideo.GetComponent<Button>();
		watch.Press();
		Engine.Step();
		Say("Pressed watch-video-for-stars: " + p.numberOfStars + " stars, next in " + level.watchVideo.counterField.text);
		// Two seconds of real time, not engine frames, pass before the second press.
		Thread.Sleep(2000);
		watch.Press();
		Level.Step(1f);
		Say("  pressed again while counting down " + level.watchVideo.counterField.text + ": " + p.numberOfStars + " stars");

		Say("-- Shop");
		var buy = level.shop.buttons[0];
		buy.GetComponent<Button>().Press();
		Say("Buying no-ads: progress shown " + buy.progressGraphic.activeSelf);
		Level.Step(0.5f);
		Say("Store answered: no-ads " + p.noAds + ", button back " + buy.buttonGraphic.activeSelf + ", item still offered " + (level.shop.noAdsItem != null));

		Say("-- Second run");
		// Retry resets every system; the 1.2 seconds (72 frames) let the menu come back.
		level.retry.Invoke();
		Level.Step(1.2f);
		Say("High-score marker at " + level.markers.highScoreMarker.transform.position.y + " ft");
		Say("Menu: carousel shows " + Current().name + " (" + Skins() + " skins), " + Menu() + ", markers " + Shown(level.markers.geometryMaterial.color.a));
		for (int i = 0; i < 2; i++)
		{
			level.selector.MoveLeft();
			Level.Step(1f);
		}
		Say("Buying " + Current().name + " for " + Current().price + " stars");
		level.selector.BuyCurrentCharacter();
		Level.Step(1f);
		Say("  open " + Current().open + ", " + p.numberOfStars + " stars left");
		level.play.Invoke();
		Engine.Step();
		for (int i = 0; i < 10; i++) Climb();
		Say("Climbing as " + level.skins.currentCharacterId + " (" + Skins() + " skin): score " + (int)p.currentScore + " ft, camera at " + (int)level.cam.transform.position.y + ", sky at " + (int)level.sky.transform.position.y + (level.sky.enabled ? " (tracking)" : " (still)"));
		level.parse.SyncToCloud();
		level.parse.SyncFromCloud();
		Say("Synced with the cloud: " + user.stars + " stars, open characters " + user.openCharacters);

		Say("-- Log out");
		FB.LogOut();
		level.parse.LoginUser(false);
		// Logout followed by a fresh login; bestScore turning positive again shows the leaderboard
		// answer has arrived.
		Level.StepUntil(() => p.bestScore > 0);
		Say("Cleared: user " + (level.socialDatabase.parseUser == null ? "none" : "kept") + ", stars " + p.numberOfStars + ", best score from the leaderboard " + (int)p.bestScore + " ft");
		level.gameManager.SavePrefs();
		foreach (var e in Engine.exceptions) Say("Script error: " + e.Message);
		Say("Session over; progress saved.");
	}

	/// <summary>
	/// Sets the promo character, then saves each friend before adding it to the user's list. The
	/// user itself is saved last.
	/// </summary>
	static void SeedServer()
	{
		ParseServer.Config["PromoCharacter"] = "char_15";
		var me = new SplitUserObject { facebookID = "fb_100", firstName = "Alex" };
		foreach (var (name, score) in new[] { ("Bo", 30f), ("Cy", 80f), ("Di", 250f) })
		{
			var friend = new SplitUserObject { facebookID = "fb_" + name, firstName = name, score = score };
			friend.SaveAsync().Wait();
			me.friends.Add(friend);
		}
		me.SaveAsync().Wait();
	}

	/// <summary>
	/// The character the carousel is on, found by the selector's index into the skins list.
	/// </summary>
	static Character Current()
	{
		return level.skins.characters[level.selector.currentCaracterIndex];
	}

	// A step of the climb, and what it changed.
	static void Climb()
	{
		var before = level.markers.markers.Select(m => m.textField.text).ToArray();
		bool hole = level.blackHoles.blackHole.gameObject.activeSelf, rain = level.clouds.rain.activeSelf;
		level.Climb();
		for (int i = 0; i < before.Length; i++)
			if (before[i] != level.markers.markers[i].textField.text)
				Say("Marker " + before[i] + " passed, moved up to " + level.markers.markers[i].textField.text);
		foreach (var b in level.achivments.baloons)
			if (b.gameObject.activeSelf && seen.Add(b.gameObject)) Say("Achievement balloon: " + b.textField.text.Replace("\n", " "));
			else if (!b.gameObject.activeSelf) seen.Remove(b.gameObject);
		if (hole != level.blackHoles.blackHole.gameObject.activeSelf)
			Say("Black hole " + (hole ? "gone" : "shows at " + (int)level.blackHoles.blackHole.transform.position.y) + " (camera " + (int)level.cam.transform.position.y + ")");
		// Prints only when rain goes from inactive to active, not when it ends.
		if (rain != level.clouds.rain.activeSelf && !rain) Say("Rain starts at " + (int)level.cam.transform.position.y + " ft");
	}

	/// <summary>
	/// Shows one gift pop-up for a frame and prints the text of the first active component whose
	/// type name starts with "UI". It presses the gift button twice, so the second press shows the
	/// button staying disabled, then closes the pop-up.
	/// </summary>
	static void Pop(Action show)
	{
		show();
		Engine.Step();
		// Without the include-inactive flag, the hidden sibling panels are skipped.
		var panel = level.gifts.GetComponentsInChildren<MonoBehaviour>().First(m => m.GetType().Name.StartsWith("UI"));
		Say(panel.GetType().Name + ": \"" + panel.GetComponentInChildren<TMPro.TextMeshProUGUI>().text + "\"");
		int stars = level.gameParams.numberOfStars;
		level.gifts.button.Press();
		Level.Step(1.1f);
		Say("  pressed: stars " + stars + " -> " + level.gameParams.numberOfStars + " (saved " + GameSettings.numberOfStars + ", counter shows " + level.starCounter.starField.text + ")");
		level.gifts.button.Press();
		Engine.Step();
		Say("  pressed again: stars " + level.gameParams.numberOfStars);
		level.gifts.Deactivate();
	}

	// The character skins alive: the carousel's, or the one played.
	static int Skins()
	{
		return UnityEngine.Object.FindObjectsOfType<CharacterAnimator>().Length;
	}

	// What the menu shows beside the carousel.
	static string Menu()
	{
		return "goals panel " + Shown(level.achivments.graphicMaterial.GetFloat("_Opacity")) + ", star count \"" + level.starCounter.starField.text + "\", no-ads offered " + (level.shop.noAdsItem != null);
	}

	/// <summary>
	/// Only exact values match: 1 gives "shown", 0 gives "hidden", and anything between, such as
	/// 0.4, gives "fading".
	/// </summary>
	static string Shown(float opacity)
	{
		return opacity == 1f ? "shown" : opacity == 0f ? "hidden" : "fading";
	}

	static void Say(string line)
	{
		Console.WriteLine(line);
	}
}

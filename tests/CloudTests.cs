/*
 * Tests for the cloud side of the game: Facebook login, the Parse user store, two-way sync of best
 * score, stars and open characters, friend loading, and friend markers during a climb. Seed stores
 * a user with four friends on the server. LogIn runs the game's login and waits until the user,
 * avatars and device link are ready. Cloud reads a fresh server copy, so a test can compare saved
 * state with local state.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.Unity;
using Parse;
using UnityEngine;
using Xunit;

public class CloudTests : SceneTest
{
	// Seeded as the start does, with a fourth friend: Bo 30, Cy 80, Ed 100 and Di 250 ft.
	static SplitUserObject Seed()
	{
		var me = new SplitUserObject { facebookID = "fb_100", firstName = "Alex", stars = 5 };
		foreach (var (name, score) in new[] { ("Di", 250f), ("Bo", 30f), ("Cy", 80f), ("Ed", 100f) })
		{
			var friend = new SplitUserObject { facebookID = "fb_" + name, firstName = name, score = score };
			// Friends are saved and waited on before the owner, whose save includes the friends
			// list.
			friend.SaveAsync().Wait();
			me.friends.Add(friend);
		}
		me.SaveAsync().Wait();
		return me;
	}

	static SplitUserObject Cloud(string id)
	{
		// Fetches by id from the server instead of using the local object, so a change shows up
		// only once it has been saved.
		return new ParseQuery<SplitUserObject>().GetAsync(id).Result;
	}

	// A Facebook-connected player whose user id is stored, logged in as the game does.
	SplitUserObject LogIn()
	{
		var me = Seed();
		FB.Account = ("fb_100", "Alex");
		FB.LogInWithReadPermissions();
		level.socialDatabase.parseUserID = me.ObjectId;
		level.parse.LoginUser(true);
		// Login is asynchronous; stepping until the user, the four avatar links and the matching
		// installation token all exist keeps the tests from reading half-loaded state.
		Level.StepUntil(() => level.socialDatabase.parseUser != null && Avatars.Instance.links.Length == 4 && level.socialDatabase.parseInstallationID == ParseInstallation.CurrentInstallation.DeviceToken);
		return me;
	}

	[Fact]
	public void LoginLoadsTheUserPushesLocalProgressLoadsFriendsAndRelinksThisDevice()
	{
		ParseServer.Config["PromoCharacter"] = "char_2";
		// An old installation token is stored so that login has to relink this device; afterwards
		// one installation remains, pointing at the user.
		new ParseInstallation { ["deviceToken"] = "old" }.SaveAsync();
		LoadLevel();
		level.socialDatabase.parseInstallationID = "old";
		level.gameParams.numberOfStars = 30;
		var me = LogIn();

		Assert.Equal("Alex", level.socialDatabase.parseUser.firstName);
		var cloud = Cloud(me.ObjectId);
		Assert.Equal(30, cloud.stars);
		// Local progress goes up: the 30 local stars replace the seeded 5, and this device's open
		// characters are written as char_1,char_3.
		Assert.Equal("char_1,char_3", cloud.openCharacters);
		// Friends come back sorted by score, lowest first: Bo 30, Cy 80, Ed 100, Di 250.
		Assert.Equal(new[] { "Bo", "Cy", "Ed", "Di" }, level.socialDatabase.friendArray.Select(f => f.firstName));
		Assert.Equal(4, Avatars.Instance.avatarDictionary.Count);
		var device = ParseServer.Installations.Values.Single();
		Assert.Equal(me.ObjectId, device["userID"]);
		Assert.Equal(device["deviceToken"], level.socialDatabase.parseInstallationID);
		Assert.Equal("char_2", level.skins.promoCharacter);
		// The installation also records the local player's Game Center id.
		Assert.Equal("G:local-player", device["gameCenterID"]);
	}

	[Fact]
	public void SyncComparesWholeFeetLetsLocalWinUpCloudWinDownAndOnlyEverUnlocks()
	{
		LoadLevel();
		LogIn();
		var user = level.socialDatabase.parseUser;
		level.gameParams.bestScore = 10.2f;
		level.parse.SyncToCloud();
		level.gameParams.bestScore = 10.9f;
		level.parse.SyncToCloud();
		// Scores compare as whole feet: 10.9 floors to the same 10 as the stored 10.2, so it is
		// not sent, while 11 is higher and is sent.
		Assert.Equal(10.2f, Cloud(user.ObjectId).score);
		level.gameParams.bestScore = 11f;
		level.gameParams.numberOfStars = 12;
		level.parse.SyncToCloud();
		Assert.Equal(11f, Cloud(user.ObjectId).score);
		Assert.Equal(12, Cloud(user.ObjectId).stars);

		level.skins.characters[1].open = true;
		user.openCharacters = "char_15";
		user.score = 4f;
		user.stars = 2;
		user.currentCharacter = "char_15";
		level.parse.SyncFromCloud();
		// Syncing from the cloud only opens characters. The locally opened second one stays open,
		// and the cloud list opens the fourth. Score, stars and current character still take the
		// cloud values, even though they are lower.
		Assert.Equal(new[] { true, true, false, true }, level.skins.characters.Select(c => c.open));
		Assert.Equal((4f, 2, "char_15"), (level.gameParams.bestScore, level.gameParams.numberOfStars, level.skins.currentCharacterId));
	}

	[Fact]
	public void SaveScoreKeepsOnlyAHigherScoreAndSaveStarsAnyChange()
	{
		LoadLevel();
		var id = LogIn().ObjectId;
		level.parse.SaveScore(120);
		// A lower score of 95 leaves 120 in place, while stars are saved on any change.
		level.parse.SaveScore(95);
		Assert.Equal(120f, Cloud(id).score);
		level.gameParams.numberOfStars = 3;
		level.parse.SaveStars();
		Assert.Equal(3, Cloud(id).stars);
	}

	[Fact]
	public void UpdateFriendsFetchesTheirNewScores()
	{
		LoadLevel();
		LogIn();
		var bo = level.socialDatabase.friendArray[0];
		var copy = Cloud(bo.ObjectId);
		copy.score = 300;
		// The friend's score is changed only on the server, so the 300 must come from the new
		// fetch done by UpdateFriends.
		copy.SaveAsync();
		level.parse.UpdateFriends();
		Level.StepUntil(() => level.socialDatabase.friendArray != null);
		Assert.Equal(300f, level.socialDatabase.friendArray.Single(f => f.firstName == "Bo").score);
	}

	[Fact]
	public void LogoutClearsTheUserAndProgressButOnlyOnceFacebookIsLoggedOut()
	{
		LoadLevel();
		LogIn();
		level.gameParams.numberOfStars = 40;
		level.skins.characters[1].open = true;
		// While Facebook is still logged in, a logout request keeps the user.
		level.parse.LoginUser(false);
		Assert.NotNull(level.socialDatabase.parseUser);

		FB.LogOut();
		level.parse.LoginUser(false);
		// After the Facebook logout, the device link, user, stored id, stars and opened characters
		// are all cleared.
		Assert.Null(ParseServer.Installations.Values.Single()["userID"]);
		Assert.Null(level.socialDatabase.parseUser);
		Assert.Equal("", level.socialDatabase.parseUserID);
		Assert.Equal(0, level.gameParams.numberOfStars);
		Assert.False(level.skins.characters[1].open);
	}

	[Fact]
	public void AStoredUserTheServerNoLongerHasLogsOutAndClears()
	{
		LoadLevel();
		FB.Account = ("fb_100", "Alex");
		FB.LogInWithReadPermissions();
		// An id the server does not have makes login fail; the game then logs Facebook out and
		// clears progress.
		level.socialDatabase.parseUserID = "gone";
		level.gameParams.numberOfStars = 40;
		level.parse.LoginUser(true);
		Level.StepUntil(() => !FB.IsLoggedIn);
		Assert.False(FB.IsLoggedIn);
		Assert.Equal("", level.socialDatabase.parseUserID);
		Assert.Equal(0, level.gameParams.numberOfStars);
	}

	[Fact]
	public void APushToTheGameCenterIdReachesOnlyThatDevice()
	{
		LoadLevel();
		AndroidJavaObject.calls.Clear();
		// A push to another Game Center id makes no native call; only the local player's id
		// reaches the device handler.
		level.parse.PushMessageToGameCenter("Alex is climbing", new List<string> { "G:someone-else" });
		Assert.Empty(AndroidJavaObject.calls);
		level.parse.PushMessageToGameCenter("Alex is climbing", new List<string> { Social.localUser.id });
		Assert.Contains("com.parse.ParsePushUnityHelper.handleParsePushNotificationReceived", AndroidJavaObject.calls);
	}

	[Fact]
	public void FriendsShowWhereTheyClimbedAreCountedOnceAndTheirMarkersAreReused()
	{
		LoadLevel();
		LogIn();
		int passes = 0;
		FriendScoreUIManager.FriendPassAction count = m => passes++;
		FriendScoreUIManager.onFriendPass += count;
		try
		{
			Play();
			// The three markers show the three lowest friends, each placed at that friend's score
			// with their avatar.
			var bo = level.friends.markers[0];
			Assert.Equal("Bo Was Here", bo.textField.text);
			Assert.Equal(30f, bo.transform.position.y);
			Assert.Same(Avatars.Instance.avatarDictionary["fb_Bo"], bo.avatarRenderer.sprite);
			Assert.Equal(new[] { "Cy Was Here", "Ed Was Here" }, level.friends.markers.Skip(1).Select(m => m.textField.text));
			// Climbing until Bo's marker changes shows that it is reused for the next friend, Di
			// at 250, along with Di's avatar.
			for (int i = 0; i < 40 && bo.textField.text == "Bo Was Here"; i++) level.Climb();
			Assert.Equal("Di Was Here", bo.textField.text);
			Assert.Equal(250f, bo.transform.position.y);
			Assert.Same(Avatars.Instance.avatarDictionary["fb_Di"], bo.avatarRenderer.sprite);
			for (int i = 0; i < 5; i++) level.Climb();
			// Passing a friend counts once, both in the static event and in friendPassd.
			Assert.Equal((1, 1), (passes, level.friends.friendPassd));
			// Destroying a reused marker must not destroy the shared avatar sprite held in the
			// dictionary.
			Object.Destroy(bo.gameObject);
			Engine.Step();
			Assert.True(Avatars.Instance.avatarDictionary["fb_Di"] != null);
		}
		finally { FriendScoreUIManager.onFriendPass -= count; }
	}
}

using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine and the services are static, as on a device: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts on an empty engine, its own player prefs, an empty server and a signed-out player.
public abstract class SceneTest : IDisposable
{
	protected Level level;

	protected SceneTest()
	{
		Engine.Reset();
		Level.Current = null;
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "climber-test-" + Guid.NewGuid().ToString("N") + ".json");
		Parse.ParseServer.Reset();
		UnityEngine.SocialPlatforms.LocalPlatform.Reset();
		Facebook.Unity.FB.LogOut();
		Facebook.Unity.FB.Account = null;
		Application.systemLanguage = SystemLanguage.English;
		typeof(LocalizationManager).GetField("s_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	}

	// Loads the start's "Level" scene and runs its first frame (Start).
	protected Level LoadLevel()
	{
		Level.Register();
		SceneManager.LoadScene("Level");
		Engine.Step();
		return level = Level.Current;
	}

	// Picks the current character and starts the game, as the Play button does.
	protected void Play()
	{
		Level.Step(1f);
		level.play.Invoke();
		Engine.Step();
	}

	// The character falls out of the camera's view; a revive offered is declined.
	protected void Die()
	{
		level.cam.gameObject.SendMessage("OnTriggerEnter2D", level.character.GetComponent<Collider2D>());
		level.declineRevive.Invoke();
		Engine.Step();
	}

	public void Dispose()
	{
		Engine.Reset();
		File.Delete(PlayerPrefs.path);
	}
}

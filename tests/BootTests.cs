using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : SceneTest
{
	[Fact]
	public void SplashFadesTheLogoAfterASecondAndLoadsTheLevelThreeSecondsLater()
	{
		Level.Register();
		SceneManager.LoadScene("Splash");
		Engine.Step();
		var loader = Object.FindObjectOfType<Loader>();
		Assert.True(UnityEngine.CrashLog.CrashReporting.initialized);
		// At 0.9 s the fade has not started; by 1.1 s it plays. The level is still absent at 3.9 s
		// and present by 4.2 s.
		Level.Step(0.9f);
		Assert.False(loader.anim.IsPlaying("FadeOut"));
		Level.Step(0.2f);
		Assert.True(loader.anim.IsPlaying("FadeOut"));
		Level.Step(2.8f);
		Assert.Null(Level.Current);
		Level.Step(0.3f);
		Assert.NotNull(Level.Current);
		Assert.True(loader == null);
	}

	[Fact]
	public void PreloaderShowsTheProgressEachFrameUntilScene3Loads()
	{
		bool loaded = false;
		Engine.RegisterScene("Scene3", () => loaded = true);
		var preloader = new GameObject("Preloader").AddComponent<Preloader>();
		var progress = preloader.progress = preloader.gameObject.AddComponent<UnityEngine.UI.Text>();
		var shown = new System.Collections.Generic.List<string>();
		for (int i = 0; i < 6; i++)
		{
			Engine.Step();
			if (shown.Count == 0 || shown[^1] != progress.text) shown.Add(progress.text);
		}
		// The first entry is null because no frame has set the text yet; each later entry appears
		// only when the text changes.
		Assert.Equal(new[] { null, "Loading 30 %", "Loading 60 %", "Loading 90 %" }, shown);
		Assert.True(loaded);
		Assert.True(preloader == null);
	}

	[Theory]
	[InlineData(0f, "logo@1x")]
	[InlineData(250f, "logo@2x")]
	[InlineData(400f, "logo@3x")]
	public void TheSplashPicksTheLogoForTheDisplaysDpi(float dpi, string logo)
	{
		Screen.dpi = dpi;
		Level.Register();
		SceneManager.LoadScene("Splash");
		Engine.Step(2);
		var shown = Object.FindObjectOfType<UIScale>().logo.texture.name;
		// Restored before the assertion, so a failing check cannot leave the changed dpi to later
		// tests.
		Screen.dpi = 320f;
		Assert.Equal(logo, shown);
	}
}

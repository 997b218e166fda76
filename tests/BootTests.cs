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
}

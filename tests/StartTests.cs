using UnityEngine;
using Xunit;

public class StartTests : GameTest
{
	[Fact]
	public void TheStartLoadsTheMenuAndTheSplashOpensTheQuizOnAFirstRun()
	{
		Engine.LoadScene(Scenes.Loader);
		Assert.True(Engine.RunUntil(() => PanelsManager.Instance != null, 10));
		Assert.True(Scenes.Splash.gameObject.activeSelf);
		Assert.NotNull(ManagerGame.Instance.Player);
		EndSplash();
		Assert.Equal(AppScene.QUIZ, ManagerApp.currentSceneID);
	}
}

// Stand-in for Unity's engine (UnityEngine.SceneManagement): scene loads go through the host-registered builders (Engine).
namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		/// <summary>The scene loads at the start of the next frame (once allowSceneActivation is true); null for an unknown scene.</summary>
		public static AsyncOperation LoadSceneAsync(string sceneName) => Engine.LoadSceneAsync(sceneName);
	}
}

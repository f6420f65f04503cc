// Stand-in for Unity's scene manager (UnityEngine.SceneManagement): scenes are names; Host destroys what is not kept
// and raises sceneLoaded, where the host builds the scene's objects.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single
	}

	public struct Scene
	{
		internal Scene(string name)
		{
			this.name = name;
		}

		public string name { get; }
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return new Scene(Host.activeScene);
		}

		public static void LoadScene(string sceneName)
		{
			Host.LoadScene(sceneName);
		}

		internal static void RaiseLoaded(Scene scene)
		{
			sceneLoaded?.Invoke(scene, LoadSceneMode.Single);
		}

		internal static void ClearHandlers()
		{
			sceneLoaded = null;
		}
	}
}

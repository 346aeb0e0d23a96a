// Stand-in for UnityEngine.SceneManagement.SceneManager and Scene (Unity engine). Engine scenes are not written:
// loading a scene destroys every root object not kept by DontDestroyOnLoad (at once for LoadScene, when the
// operation completes on the next frame for LoadSceneAsync) and makes the named scene the active one. The first
// scene is "Boot" (build index 0).
namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		internal string m_Name;
		internal int m_BuildIndex;

		public string name => m_Name;
	}

	public static class SceneManager
	{
		private const string BootScene = "Boot";
		private static Scene s_Active = new Scene { m_Name = BootScene, m_BuildIndex = 0 };

		public static Scene GetActiveScene() => s_Active;

		public static void LoadScene(string sceneName) => Load(ByName(sceneName));

		public static void LoadScene(int sceneBuildIndex) => Load(ByIndex(sceneBuildIndex));

		public static AsyncOperation LoadSceneAsync(string sceneName) => LoadAsync(ByName(sceneName));

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => LoadAsync(ByIndex(sceneBuildIndex));

		private static Scene ByName(string name) => new Scene { m_Name = name, m_BuildIndex = name == BootScene ? 0 : -1 };

		private static Scene ByIndex(int index) => new Scene { m_Name = index == 0 ? BootScene : "Scene" + index, m_BuildIndex = index };

		private static void Load(Scene scene)
		{
			EngineLoop.DestroySceneObjects();
			s_Active = scene;
		}

		private static AsyncOperation LoadAsync(Scene scene)
		{
			var op = new AsyncOperation();
			op.m_OnComplete = () => Load(scene);
			return op;
		}

		internal static void Reset() => s_Active = new Scene { m_Name = BootScene, m_BuildIndex = 0 };
	}
}

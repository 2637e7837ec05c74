// Stand-in for UnityEngine.SceneManagement (Unity engine): loads the scenes that the host registered with StandIn.EngineHost.
using StandIn;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        private readonly string nameField;
        private readonly int index;

        internal Scene(string name, int buildIndex)
        {
            nameField = name;
            index = buildIndex;
        }

        public string name { get { return nameField; } }

        public int buildIndex { get { return index; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return EngineHost.activeScene;
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            EngineHost.RequestLoad(sceneBuildIndex, null);
        }

        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestLoad(EngineHost.SceneIndex(sceneName), null);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            return EngineHost.RequestLoad(EngineHost.SceneIndex(sceneName), operation) ? operation : null;
        }
    }
}

// Engine stand-in: UnityEngine.SceneManagement (scenes are builders that the start registers; loads take effect at the end of the frame).
namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        readonly string _name;
        readonly int _buildIndex;

        internal Scene(string name, int buildIndex)
        {
            _name = name;
            _buildIndex = buildIndex;
        }

        public string name { get { return _name; } }
        public int buildIndex { get { return _buildIndex; } }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene(EngineHost.activeScene, EngineHost.BuildIndex(EngineHost.activeScene));
        }

        public static void LoadScene(string sceneName)
        {
            EngineHost.RequestScene(sceneName);
        }
    }
}

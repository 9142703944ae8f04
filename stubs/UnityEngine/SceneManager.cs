// Engine stand-in: UnityEngine.SceneManagement (scenes are builders that the start registers; loads take effect at the end of the frame).
using System;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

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
        public bool isLoaded { get { return _name != null; } }
        public bool IsValid() { return _name != null; }

        public static bool operator ==(Scene a, Scene b) { return a._name == b._name; }
        public static bool operator !=(Scene a, Scene b) { return a._name != b._name; }
        public override bool Equals(object other) { return other is Scene && ((Scene)other)._name == _name; }
        public override int GetHashCode() { return _name == null ? 0 : _name.GetHashCode(); }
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

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            EngineHost.RequestScene(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            EngineHost.RequestScene(EngineHost.SceneName(sceneBuildIndex));
        }

        public static int sceneCountInBuildSettings
        {
            get { return EngineHost.SceneCount; }
        }
    }
}

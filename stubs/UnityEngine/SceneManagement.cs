// Stand-in for the engine's scene loading (not the engine itself): the start registers the builder of each scene.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Host.Load(sceneName);
    }
}

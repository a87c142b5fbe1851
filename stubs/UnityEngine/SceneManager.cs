// Stand-in for the Unity engine: SceneManager. There is one scene; loading it builds it again
// (through HostLoop.SceneBuilder) at the end of the current frame.
namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(int sceneBuildIndex)
        {
            HostLoop.reloadRequested = true;
        }
    }
}

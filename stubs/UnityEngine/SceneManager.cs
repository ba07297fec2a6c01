/*
 * Stands in for Unity's SceneManager: a load is recorded here and carried out between two frames
 * by the host (EngineLoop.LoadScenes); the AsyncOperation it returns is done from then on.
 */
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        static readonly Queue<(string, AsyncOperation)> sLoads = new Queue<(string, AsyncOperation)>();

        public static void LoadScene(string sceneName)
        {
            LoadSceneAsync(sceneName);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            AsyncOperation op = new AsyncOperation();
            lock (sLoads) sLoads.Enqueue((sceneName, op));
            return op;
        }

        internal static bool TakeLoad(out string sceneName, out AsyncOperation op)
        {
            lock (sLoads)
            {
                (sceneName, op) = sLoads.Count > 0 ? sLoads.Dequeue() : (null, null);
                return op != null;
            }
        }
    }
}

/*
 * Stands in for the Unity player's frame, for the host that runs the client: Frame delivers what
 * the phone's Java side sent (UnitySendMessage), gives Start to scripts that have not had it, then
 * FixedUpdate and Update to every active script, steps the coroutines and destroys what Destroy
 * marked. LoadScenes carries out the scene loads recorded since the last call.
 */
using System;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public static void Frame(float deltaTime)
        {
            Time.frameCount++;
            Time.deltaTime = Time.fixedDeltaTime = deltaTime;
            Time.time = Time.unscaledTime += deltaTime;
            JavaSide.Deliver();
            foreach (MonoBehaviour mb in Active())
                if (!mb.mStarted && mb.isActiveAndEnabled)
                {
                    mb.mStarted = true;
                    mb.Call("Start");
                }
            foreach (string message in new[] { "FixedUpdate", "Update" })
                foreach (MonoBehaviour mb in Active())
                    if (mb.mStarted && mb.isActiveAndEnabled) mb.Call(message);
            foreach (MonoBehaviour mb in Active())
                mb.StepCoroutines();
            Object.DestroyPending();
        }

        static MonoBehaviour[] Active()
        {
            return MonoBehaviour.sLive.ToArray().Where(mb => mb && mb.gameObject.activeInHierarchy).ToArray();
        }

        // Each recorded load destroys the scene's objects (all but those kept by DontDestroyOnLoad),
        // then calls loaded with the scene's name, which fills the new scene, and completes the load.
        public static void LoadScenes(Action<string> loaded)
        {
            Object.DestroyPending();
            while (SceneManager.TakeLoad(out string name, out AsyncOperation op))
            {
                foreach (GameObject go in GameObject.sLive.ToArray())
                    if (go.transform.parent == null && !go.mDontDestroy) go.DestroyNow();
                loaded(name);
                op.isDone = true;
            }
        }

        // Sends OnApplicationQuit to every script, as Unity does when the player ends.
        public static void Quit()
        {
            foreach (MonoBehaviour mb in MonoBehaviour.sLive.ToArray())
                mb.Call("OnApplicationQuit");
        }
    }
}

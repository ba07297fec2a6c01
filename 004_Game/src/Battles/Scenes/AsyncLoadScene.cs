/*
 * Runs a scene load as a coroutine on GameMain in a fixed order: snapshot the currently loaded
 * resources, optionally load a switch scene, let the logic scene collect what it needs, unload the
 * old resources, load the target scene, then preload the collected resources while logging
 * progress. The logic scene is called through LoadSceneBegin, CollectResource and LoadSceneEnd in
 * that order. The running coroutine is kept so Cancle can stop it; it is cleared when loading
 * completes.
 */
using UnityEngine;
using System.Collections;
using Game;
using static Game.MyLog;
using Game.Battles.Scenes;
using Game.Tables;
using Game.Battles.Objects;

namespace Game.Battles.Scenes
{
    public class AsyncLoadScene
    {
        private SceneBase logicScene;
        private Coroutine coroutine;

        public AsyncLoadScene(SceneBase _logicScene)
        {
            logicScene = _logicScene;
        }

        public void load(string switchScene,string _sceneName)
        {
            coroutine = GameMain.singleton.StartCoroutine(_Load(switchScene, _sceneName));
        }

        IEnumerator _Load(string switchScene, string sceneName)
        {
            // The resource set is taken before anything new loads, so that only the previous
            // scene's resources are released further down.
            var resourceSet = ResourceMgr.singleton.FatchAllResource();

            // With an empty switch scene name, one frame is waited instead of loading an
            // intermediate scene.
            if (!string.IsNullOrEmpty(switchScene))
            {
                var loadingAsync = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(switchScene);
                yield return loadingAsync;
            }
            else
            {
                yield return new WaitForEndOfFrame();
            }

            logicScene.LoadSceneBegin();
            var catchSet = logicScene.catchSet;
            logicScene.CollectResource();

            // Scene loading takes 1% of the logged progress and the cache preload the remaining
            // 99%. For example, a cache progress of 0.5 gives 0.01 + 0.99 × 0.5 = 0.505, which is
            // logged as "load 50%".
            float sceneLoadScale = 0.01f;
            float catchLoadScale = 1f - sceneLoadScale;
            yield return new WaitForEndOfFrame();

            // Old resources are freed only after CollectResource has run, and before the new scene
            // loads.
            resourceSet.ClearInstanceAndResource();
            Resources.UnloadUnusedAssets();

            AsyncLoadSceneHelper loadHelper = new AsyncLoadSceneHelper(sceneName);

            var loadAsync = loadHelper.LoadAsync();
            foreach (var item in loadAsync)
            {
                yield return item;
            }
            yield return new WaitForEndOfFrame();

            float startTime = Time.unscaledTime;
            float MaxTime = 10;
            float limitTime = startTime + MaxTime;

            foreach (var item in catchSet.StartCatchAsync(delegate(float fProssess)
                {
                    var t = sceneLoadScale + (catchLoadScale) * fProssess;
                    Log.Invoke("load {0}%", (int)(t * 100));
                })) {
                yield return item;
            }

            yield return loadAsync;

            logicScene.LoadSceneEnd();

            yield return new WaitForEndOfFrame();

            Log.Invoke("catch scene end!use {0}s", Time.unscaledTime - startTime);
            coroutine = null;
        }
        /// <summary>
        /// Does nothing when no load is running. A finished load has already cleared the field.
        /// </summary>
        public void Cancle()
        {
            if (coroutine != null)
            {
                GameMain.singleton.StopCoroutine(coroutine);
                coroutine = null;
            }
        }
    }

}

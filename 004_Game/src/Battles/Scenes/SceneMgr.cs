/*
 * Tracks the current scene and keeps the one before it. A switch destroys any scene still kept as
 * old, then moves the current scene into the old slot. That scene lingers until LoadSceneBegin or
 * the next switch calls DestroyOldScene. Update and FixedUpdate reach the current scene only until
 * its End sets hasEnd.
 */
using Game.Battles.Scenes;
using Game.Battles.Datas;
using UnityEngine;
namespace Game.Battles.Scenes
{
	public class SceneMgr : Singleton<SceneMgr>
	{
		private SceneBase _curScene = null;
		private SceneBase _oldScene = null;

		public BattleScene CreateStage(SceneAsyncData sceneInfo)
		{
			BattleScene sInst = new BattleScene();
			sInst.Create(sceneInfo);
			SetCurScene(sInst);
			return sInst;
		}

		public Homeland CreateHomland(bool isFirstLogin = false)
		{
			Homeland sInst = new Homeland(isFirstLogin);
			sInst.Create(new Homeland.HomelandCreateParam());
			SetCurScene(sInst);
			return sInst;
		}

		public SceneBase curScene { get { return _curScene; } }

		public void DestroyOldScene()
		{
			if (_oldScene != null)
			{
				_oldScene.Destroy();
				_oldScene = null;
			}
		}

		private void SetCurScene(SceneBase _newScene)
		{
			MyLog.Log.Invoke("Change Scene:{0}", _newScene);
			DestroyOldScene();
			_oldScene = _curScene;
			_curScene = _newScene;
		}

		public void Update(FrameTimer ft)
		{
			if (_curScene != null && !_curScene.hasEnd)
				_curScene.Update(ft);
		}

		public void FixedUpdate()
		{
			if (_curScene != null && !_curScene.hasEnd)
				_curScene.FixedUpdate();
		}
	}
}

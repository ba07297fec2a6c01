/*
 * Keeps a scene's live objects in three registries: every object by id, characters by id, and
 * players by guid. ObjectCreater turns async data into objects and hands them to
 * RegObjAndCallCreate, which creates and registers them. Update runs the command set, the invoker
 * and each object, then removes objects flagged willDestroy. Create must run before Update,
 * because Update uses the commandSet that Create builds. The server and lobby callbacks at the end
 * pass their arguments on to the BattleMainUI window.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.Battles.Objects;
using Game.UI;
using Game.Battles.Datas;
using Game.Data;
using Game.Commands;
using Game.Battles;
using UnityEngine.Analytics;

namespace Game.Battles.Scenes
{
	public class SceneBase : IClientBattleScene
	{
		/// <summary>
		/// CollectResource caches this path; LoadSceneEndImp spawns the same path from its own
		/// string literal.
		/// </summary>
		public static string PathStageRoot = "Battle/StageRoot";

		/// <summary>
		/// Only PlayerBattleAsyncData produces an object here; any other data type gives no object.
		/// </summary>
		public class ObjectCreater
		{
			SceneBase mScene;

			public ObjectCreater(SceneBase _scene)
			{
				mScene = _scene;
			}

			public SceneBase scene { get { return mScene; } }

			public BaseObject CreateCharacter(ObjectBattleAsyncData data)
			{
				BaseObject _character = null;
				if (data is PlayerBattleAsyncData)
				{
					PlayerBattleAsyncData cData = (PlayerBattleAsyncData)data;
					// The entry whose guid matches Player.Me becomes a PlayerObj, and every other
					// player becomes a SimplePlayer.
					if (cData.info.guid == Player.Me.guid)
					{
						_character = new PlayerObj();
					}
					else
					{
						_character = new SimplePlayer();
					}
				}

				// An unmatched type leaves _character null. After this log, RegObjAndCallCreate
				// rejects the null too, so the caller gets null.
				if (_character == null)
				{
					MyLog.LogError.Invoke("CreateCharacter not find {0}", data.GetType().FullName);
				}

				// Returns null when registration fails: a null object, Create returning false, or
				// Create throwing.
				if (!scene.RegObjAndCallCreate(_character, data))
				{
					return null;
				}

				return _character;
			}
		}

		ObjectCreater mObjCreater;
		protected bool mHasEnd = false;
		public Invoker mInvoker = new Invoker();
		/// <summary>
		/// An object is always in mObjects, is also in mChars if it is a Character, and is also in
		/// mPlayers if it is a BasePlayer; all three are filled and emptied together.
		/// </summary>
		Dictionary<int, Character> mChars = new Dictionary<int, Character>();
		Dictionary<int, BaseObject> mObjects = new Dictionary<int, BaseObject>();
		protected Dictionary<Guid,BasePlayer> mPlayers = new Dictionary<Guid, BasePlayer>();
		PlayerObj m_player;
		protected SceneRoot mRoot;
		SceneInfo mInfo;
		protected Terrain mTerrain;
		public Collider mTerrainCollider;
		public CommandSet commandSet;
		public ResourceCatchSet catchSet = new ResourceCatchSet();


		public SceneBase()
		{
			mObjCreater = new ObjectCreater(this);
		}

		public ObjectCreater objCreater { get { return mObjCreater; } }

		public bool hasEnd { get { return mHasEnd; } }

		public Invoker invoker { get { return mInvoker; } }

		public IEnumerable<BasePlayer> players
		{
			get { return mPlayers.Values; }
		}

		public IEnumerable<BaseObject> objects
		{
			get { return mObjects.Values; }
		}

		public int objCount
		{
			get { return mObjects.Count; }
		}

		public IEnumerable<Character> chars
		{
			get { return mChars.Values; }
		}

		public PlayerObj player
		{
			get { return m_player; }
			set { m_player = value; }
		}

		public SceneRoot root { get { return mRoot; } }

		public SceneInfo info { get { return mInfo; } }

		public Terrain terrain { get { return mTerrain; } }

		/// <summary>
		/// These three return null until LoadSceneEndImp has found a SceneRoot.
		/// </summary>
		public Transform rootTranseform { get { return mRoot != null ? mRoot.transform : null; } }
		public Transform objRoot { get { return mRoot != null ? mRoot.objectRoot : null; } }
		public Transform dynamicRoot { get { return mRoot != null ? mRoot.dynamicRoot : null; } }
	

		public Character FindCharacter(int id)
		{
			Character obj;
			mChars.TryGetValue(id, out obj);
			return obj;
		}

		/// <summary>
		/// Looks in mChars, not mPlayers, and returns null when the id is absent or the character
		/// is not a BasePlayer.
		/// </summary>
		public BasePlayer FindBasePlayer(int id)
		{
			Character obj;
			mChars.TryGetValue(id, out obj);
			return obj as BasePlayer;
		}


		public BaseObject FindObject(int id)
		{
			BaseObject obj;
			mObjects.TryGetValue(id, out obj);
			return obj;
		}

		public BasePlayer FindBasePlayer(Guid guid)
		{
			BasePlayer obj;
			mPlayers.TryGetValue(guid, out obj);
			return obj;
		}

		/// <summary>
		/// Reads data, so it throws until Create has set data.
		/// </summary>
		public Guid guid
		{
			get
			{
				return data.guid;
			}
		}

		public SceneAsyncData data { get; protected set; }

		public delegate void OnCreateObjectFun(BaseObject _ch);
		public event OnCreateObjectFun onCreateObject;
		public event OnCreateObjectFun onDestroyObject;

		/// <summary>
		/// The object gets its scene before Create runs. It goes into the registries only if Create
		/// returns true without throwing, so a failed object is never updated. Indexer assignment
		/// means a duplicate id or guid replaces the earlier entry without destroying it.
		/// onCreateObject fires last, when FindObject can already see the object.
		/// </summary>
		protected bool RegObjAndCallCreate(BaseObject _obj, ObjectBattleAsyncData data)
		{
			if (_obj == null)
			{
				MyLog.LogError.Invoke("create _char is null");
				return false;
			}
			_obj.NotifyScene(this);
			try
			{
				if (!_obj.Create(data))
				{
					return false;
				}
				MyLog.Log.Invoke("create {0},id:{1},param_id:{2}", _obj, _obj.id, data.id);
			}
			catch (Exception ex)
			{
				MyLog.LogError.Invoke("create [{0}] error:{1} ", data, ex);
				return false;
			}
			mObjects[_obj.id] = _obj;
			if (_obj is Character)
			{
				mChars[_obj.id] = _obj as Character;
			}
			if (_obj is BasePlayer)
			{
				var player = _obj as BasePlayer;
				mPlayers[player.guid] = player;
			}

			if (onCreateObject != null)
			{
				onCreateObject(_obj);
			}

			return true;
		}


		/// <summary>
		/// Caches the stage root prefab path in catchSet.
		/// </summary>
		public virtual void CollectResource()
		{
			catchSet.Catch(PathStageRoot);
		}

		/// <summary>
		/// Builds the commandSet that Update needs and seeds battleStart from the incoming data, so
		/// a scene created mid-battle starts as already started.
		/// </summary>
		public virtual void Create(SceneAsyncData sceneData)
		{
			data = sceneData;
			commandSet = new CommandSet(MyLog._log);
			battleStart = data.BattleStart;
		}

		public virtual void LoadSceneBegin()
		{
			// Destroys the scene that SceneMgr kept as old when this one became current.
			SceneMgr.singleton.DestroyOldScene();
		}

		public virtual void LoadSceneEnd()
		{
			LoadSceneEndImp();
		}

		public virtual void LoadSceneEndImp()
		{
			// GetPoint raycasts against this collider; with no terrain it stays null and every
			// GetPoint call logs an error.
			mTerrain = GameObject.FindObjectOfType<Terrain>();
			
			if (mTerrain)
			{
				mTerrainCollider = mTerrain.GetComponent<Collider>();
			}

			// The instance belongs to resourceSet, which End and Destroy clear.
			GameObject go = resourceSet.AddGameInstanceAsSubObject("Battle/StageRoot");
			if (go)
			{
				mRoot = go.GetComponent<SceneRoot>();
				// On this path mRoot stays null, so root, objRoot and dynamicRoot return null and
				// Init is never called.
				if (mRoot == null)
				{
					MyLog.LogError.Invoke("not find SceneRoot");
					return;
				}
				mRoot.Init(this);
			}
		}

		/// <summary>
		/// Builds one object per entry; entries that fail are skipped. The entry matching Player.Me
		/// becomes player. The log shows the data count next to the registered player count, so a
		/// difference points to skipped or overwritten entries.
		/// </summary>
		public virtual void EnterSceneEnd(ScenePlayersData players)
		{
			if (players != null)
			{
				foreach (var data in players.PlayerDatas)
				{
					var ch = objCreater.CreateCharacter(data);
					if (ch == null)
					{
						continue;
					}
					if (data is PlayerBattleAsyncData)
					{
						var p = ((PlayerBattleAsyncData)data);
						if (p.info.guid == Player.Me.guid)
						{
							this.player = ch as PlayerObj;
						}
					}

				}

				MyLog.Log.Invoke("EnterSceneEnd char count:{0},player cound:{1}", players.PlayerDatas.Count, mPlayers.Count);
			}
		}


		/// <summary>
		/// Objects flagged willDestroy are collected and removed after the loop, because changing
		/// mObjects while enumerating its Values would throw. A flagged object gets no Update on
		/// that frame. For each one, onDestroyObject fires before Destroy and before it leaves the
		/// registries, so handlers can still find it.
		/// </summary>
		public virtual void Update(FrameTimer ft)
		{
			commandSet.Update(ft);
			if (mInvoker != null)
			{
				mInvoker.TryUpdate(ft);
			}
			List<BaseObject> willRemove = null;

			foreach (var obj in mObjects.Values)
			{
				if (!obj.willDestroy)
				{
					obj.Update(ft);
				}
				else
				{
					if (willRemove == null)
						willRemove = new List<BaseObject>();
					willRemove.Add(obj);
				}
			}

			if (willRemove != null)
			{
				foreach (var obj in willRemove)
				{
					if (onDestroyObject != null)
					{
						onDestroyObject(obj);
					}
					obj.Destroy();

					mObjects.Remove(obj.id);
					if (obj is Character)
					{
						mChars.Remove(obj.id);
					}
					if (obj is BasePlayer)
					{
						mPlayers.Remove(((BasePlayer)obj).guid);
					}
				}
			}

			UpdateInput();
		}

		/// <summary>
		/// Only characters get FixedUpdate; objects that are not Characters do not.
		/// </summary>
		public virtual void FixedUpdate()
		{
			foreach (var ch in mChars.Values)
			{
				ch.FixedUpdate();
			}
		}

		public void UpdateInput()
		{
		}

		/// <summary>
		/// Setting mHasEnd stops SceneMgr from calling Update and FixedUpdate. Objects stay
		/// registered until Destroy.
		/// </summary>
		public virtual void End()
		{
			mHasEnd = true;

			mInvoker.Clrea();
			mResources.ClearAllInstanceAndResource();
		}

		ResourceSet mResources = new ResourceSet();
		public ResourceSet resourceSet { get { return mResources; } }

		/// <summary>
		/// Runs End, destroys and unregisters every object without raising onDestroyObject, then
		/// calls the DestroyImp hook, and destroys resourceSet last.
		/// </summary>
		public virtual void Destroy()
		{
			End();

			foreach (var obj in mObjects.Values)
			{
				obj.Destroy();
			}

			mObjects.Clear();
			mChars.Clear();
			mPlayers.Clear();

			DestroyImp();

			resourceSet.Destroy();
		}

		public virtual void DestroyImp()
		{

		}



		/// <summary>
		/// Reused by every GetPoint call; only its origin changes, and its direction stays straight
		/// down.
		/// </summary>
		Ray pickRay = new Ray(Vector3.zero, Vector3.down);
		public Vector3 GetPoint(Vector2 pos)
		{
			return GetPoint(pos.x, pos.y);
		}

		/// <summary>
		/// Casts down from y=1000 over 2000 units, so surface heights from -1000 to 1000 are found.
		/// For example, (10, 20) over ground at 3.5 returns (10, 3.5, 20); a miss logs and returns
		/// (10, 1000, 20).
		/// </summary>
		public Vector3 GetPoint(float x, float z)
		{
			Vector3 v = new Vector3(x, 1000.0f, z);
			var collider = mTerrainCollider;

			RaycastHit hitInfo;
			pickRay.origin = v;
			if (collider != null && collider.Raycast(pickRay, out hitInfo, 2000))
			{
				v.y = hitInfo.point.y;
			}
			else
			{
				MyLog.LogError.Invoke("GetPoint To Map bonde,x={0},z={1}", x, z);
			}
			return v;
		}


		/// <summary>
		/// Empty virtual hooks for derived scenes.
		/// </summary>
		public virtual void StartBattle()
		{
		}

		public virtual void RestartBattle()
		{
		}

		public virtual void StartJoinVideoRoom(string video_room)
		{
			
		}

		public virtual void OnBattlePlayerNetClose()
		{
			
		}

		public bool battleStart { get; protected set; }

		/// <summary>
		/// Throws away the created object, so a failure shows only in the log.
		/// </summary>
		public void CreateObject(ObjectBattleAsyncData data)
		{
			objCreater.CreateCharacter(data);
        }

		public void CreateObjects(ObjectBattleAsyncData[] datas)
		{
			foreach (var data in datas)
			{
				CreateObject(data);
			}
		}

		public virtual void DestroyScene(Guid guid)
		{

		}

		/// <summary>
		/// Only calls NotifyDestroy. Update later removes objects from the registries once their
		/// willDestroy is set.
		/// </summary>
		public void DestroyCharacter(int char_id)
        {
			var ch = FindCharacter(char_id);
			if(ch != null)
            {
				ch.NotifyDestroy();
			}
		}
		#region 后端回调


		/// <summary>
		/// Sets battleStart and sends a "battle_start" analytics event. It reads player.data and
		/// data, so player and data must already be set.
		/// </summary>
		public virtual void BattleStart()
		{
			battleStart = true;
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("account", Player.Me.baseInfo.account);
			dic.Add("scene_id", guid.ToString());
			dic.Add("battle_type", data.room_id);
			dic.Add("pos", player.data.pos);
			dic.Add("type", player.data.ply_id);
			Analytics.CustomEvent("battle_start", dic);
		}

		/// <summary>
		/// This callback and the ones after it forward their arguments only when a "BattleMainUI"
		/// window exists and its view is a BattleMainUI. Otherwise the call is dropped.
		/// </summary>
		public void BattleStage(int stage, int day)
		{
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.BattleStage(stage, day);
				}
			}
		}



		public void DeadList(List<int> list)
		{
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.DeadList(list);
				}
			}
		}

		public void VoteResult(Dictionary<int, List<int>> vote_dic, List<int> rst_list, bool is_police)
		{
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.VoteResult(vote_dic, rst_list, is_police);
				}
			}
		}

		public void PlayerPoliceGiveUp(int pos)
		{
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.PlayerPoliceGiveUp(pos);
				}
			}
		}

		/// <summary>
		/// Sends the analytics event before looking for the window, so the event goes out even when
		/// no UI is open.
		/// </summary>
		public void BattleOver(int win_group, BattleRecords record)
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			dic.Add("account", Player.Me.baseInfo.account);
			dic.Add("scene_id", guid.ToString());
			dic.Add("battle_type", data.room_id);
			dic.Add("pos", player.data.pos);
			dic.Add("type", player.data.ply_id);
			Analytics.CustomEvent("BattleOver", dic);
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.BattleOver(win_group, record);
				}
			}
		}

		public void PoliceList(List<int> list)
		{
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.PoliceList(list);
				}
			}
		}

		public void PolicePlayer(int pos)
		{
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.PolicePlayer(pos);
				}
			}
		}

		public void PlayerTalk(int pos, float time, int next_pos)
		{
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.PlayerTalk(pos, time, next_pos);
				}
			}
		}

		public void TalkOrder(int order)
		{
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.TalkOrder(order);
				}
			}
		}

		public void PlayerOfflineTalk(int pos, float time)
		{
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.PlayerOfflineTalk(pos, time);
				}
			}
		}

		/// <summary>
		/// Logs only on success or when the window is missing; a view of the wrong type is dropped
		/// silently.
		/// </summary>
		public void SetJoinVideoSn(int pos ,string sn)
		{
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.SetJoinVideoSn(pos,sn);
					MyLog.Log.Invoke("SetJoinVideoSn success pos:{0},sn:{1}", pos, sn);
				}
			}
			else
            {
				MyLog.Log.Invoke("SetJoinVideoSn BattleMainUI = null pos:{0},sn:{1}", pos, sn);
			}
		}

		public void PlayerOnLine(int ply_pos, bool is_online)
		{
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.PlayerOnLine(ply_pos, is_online);
				}
			}
		}

		public void PlayerExitBattle(int ply_pos)
        {
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.PlayerExitBattle(ply_pos);
				}
			}
		}

		public void PlayerKillSelf(int pos)
        {
            var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.PlayerKillSelf(pos);
				}
			}
		}


		/// <summary>
		/// Empty audio hooks for derived scenes.
		/// </summary>
		public virtual void PlayAudio(Guid plyGuid, int end_time)
		{
			
		}

		public virtual void StopAudio(Guid plyGuid)
		{
			
		}

		public virtual void JoinAudio(Guid plyGuid, bool is_join)
		{
			
		}
		#endregion

		#region 大厅回调


		/// <summary>
		/// Casts with as, so data that is not player data reaches the UI as null.
		/// </summary>
		public void AddBattlePlayer(ObjectBattleAsyncData ply_data)
        {
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.AddBattlePlayer(ply_data as PlayerBattleAsyncData);
				}
			}
		}

		public void PlayerChars(Dictionary<int,int> char_dic)
        {
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.PlayerChars(char_dic);
				}
			}
		}

		public void PlayerBattleReady(int ply_pos, bool ready)
		{
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.PlayerBattleReady(ply_pos, ready);
				}
			}
		}

		public void PlayerRemove(int ply_pos)
        {
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.PlayerRemove(ply_pos);
				}
			}
		}

		public void OwnerPlayer(int ply_pos)
        {
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.SetOwner(ply_pos);
				}
			}
		}

		public void StartWorldMatch(bool start)
        {
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.StartWorldMatch(start);
				}
			}
		}

		public void PlayerGiveGift(int from_ply, int to_ply, int gift_id)
        {
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.PlayerGiveGift(from_ply, to_ply, gift_id);
				}
			}
		}

		public void PlayerChangeGameMode(int ply_pos, int mode)
        {
			var win = UIMgr.singleton.Find("BattleMainUI");
			if (win != null)
			{
				BattleMainUI gg = win.view as BattleMainUI;
				if (gg != null)
				{
					gg.PlayerChangeGameMode(ply_pos, mode);
				}
			}
		}
		#endregion
	}
}

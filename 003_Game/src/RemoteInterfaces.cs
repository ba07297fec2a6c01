/*
 * The remote interfaces the client and the servers call each other on. An IServer*, IPlayer or
 * IWorld* interface is what the client sends on (by method name, with the argument types it
 * passes, returning what it reads from the result); an IClient* interface is what a client class
 * receives on, with that class's own signatures. Both ends register this assembly, so the type
 * and method ids agree. The game server connection's own login calls are in Game.NetInterface.
 */
using System;
using System.Collections.Generic;
using Game.Battles.Datas;
using Game.Data;
using Game.Messages;

namespace Game
{
    /// <summary>
    /// The MsgType8 number is this interface's id and each MsgMethod number a method's id within
    /// it. The ids 10 through 22 are used once each across both namespaces, and the methods in
    /// every interface are numbered from 0 with no gaps. A renumbered or reused id must therefore
    /// be built into both ends at the same time.
    /// </summary>
    [MsgType8(10)]
    public interface IPlayer
    {
        [MsgMethod(0)] void ChangeGameMode(int mode);
        [MsgMethod(1)] void JoinRoom(int roomId, string password);
        /// <summary>
        /// SendToWorld and SendToWorldFriend each carry a SysBuffer keyed by a Guid, and
        /// IClientPlayer.WorldResult and WorldFriendResult take the same pair of types.
        /// </summary>
        [MsgMethod(2)] void SendToWorld(Guid guid, SysBuffer buff);
        [MsgMethod(3)] void SendToWorldFriend(Guid guid, SysBuffer buff);
        [MsgMethod(4)] List<Announcement> GetAnnouncement();
        /// <summary>
        /// The anchor is named by its player guid. The AnchorInfo entries listed by
        /// IWorldFromClient.GetAnchorInfoList carry their state as an eAnchorState.
        /// </summary>
        [MsgMethod(5)] void SupportAnchor(Guid anchorPlayerId);
        [MsgMethod(6)] void SetArea(int areaId);
        /// <summary>
        /// Collections.Queue is looked up inside namespace Game, not in System.Collections. The
        /// same type carries the PlayerInfo values in IClientPlayer.ReturnRefreshFriend.
        /// </summary>
        [MsgMethod(7)] Collections.Queue<BattleRecords> GetBattleRecords();
        // The result is not read, but the client acts only when one arrives.
        [MsgMethod(8)] bool SetIcon(int iconId, string customIcon);
        /// <summary>
        /// These take no arguments, unlike the guid-first TeamStart and TeamExit of
        /// IWorldPlayerFromClient. They sit under type id 10, not 13, so the two pairs are separate
        /// calls.
        /// </summary>
        [MsgMethod(9)] void TeamStart();
        [MsgMethod(10)] void TeamExit();
        [MsgMethod(11)] Dictionary<int, int> GetBattleDatas();
        [MsgMethod(12)] bool GivePlayerGift(Guid target, int giftId);
        [MsgMethod(13)] Dictionary<int, int> GetPlayerGift();
        [MsgMethod(14)] GiftPackData OpenGiftPacks();
        [MsgMethod(15)] ChatPlayerInfo GetPlayerInfo();
        [MsgMethod(16)] List<Guid> GetPlayerDrabeViaInfo();
        [MsgMethod(17)] void ChangePlayerName(string name);
        [MsgMethod(18)] void ExitQuicklyBattle();
        [MsgMethod(19)] void JoinBattle(int roomId);
        [MsgMethod(20)] List<PlayerRankData> AskBattleDataRinking(int type);
        [MsgMethod(21)] PlayerRankData GetPlayerRankData(int type);
        [MsgMethod(22)] List<PlayerRanking> AskRinking(int type);
        /// <summary>
        /// Unlike the three neighbouring calls, which take an int, this one takes its kind as a
        /// RankingType value.
        /// </summary>
        [MsgMethod(23)] PlayerRanking GetPlayerRanking(RankingType type);
        [MsgMethod(24)] void CreateRoom(int roomId);
    }

    /// <summary>
    /// Every method of every IClient* interface in this file returns void, so none of them sends a
    /// value back to the caller.
    /// </summary>
    [MsgType8(11)]
    public interface IClientPlayer
    {
        [MsgMethod(0)] void QuicklySearchNotFind();
        [MsgMethod(1)] void QuicklyToCDTime();
        [MsgMethod(2)] void QuicklyCount(int count);
        [MsgMethod(3)] void RefreshComplain(int count);
        [MsgMethod(4)] void JoinRoomError(EnterRoomResult resu);
        [MsgMethod(5)] void BattleEndRecord(BattleRecords record);
        [MsgMethod(6)] void RefreshGiftPack(GiftPackData data);
        [MsgMethod(7)] void PlayerExpLv(int exp, int lv);
        [MsgMethod(8)] void PlayerNameChange(bool suc, string name);
        [MsgMethod(9)] void WorldResult(Guid guid, SysBuffer buff);
        [MsgMethod(10)] void WorldFriendResult(Guid guid, SysBuffer buff);
        /// <summary>
        /// The scene guid and int check flag come with the battle server's ip and port.
        /// IServerBattlePlayerNet.Verify takes a scene guid and an int check flag of the same
        /// kinds, plus the player's guid, a first-login flag and a uint receive id.
        /// </summary>
        [MsgMethod(11)] void EnterBattleScene(string ip, int port, Guid sceneGuid, int check_flag);
        [MsgMethod(12)] void RefreshRongTokenR(string token);
        [MsgMethod(13)] void ReturnRemoveFriend(Guid friendGuid);
        [MsgMethod(14)] void AddApplyFriend(FriendInfo friend);
        [MsgMethod(15)] void AddReceiveApplyFriend(FriendInfo friend);
        [MsgMethod(16)] void DeleteApplyFriend(Guid friendGuid);
        [MsgMethod(17)] void DeleteReceiveApplyFriend(Guid friendGuid);
        [MsgMethod(18)] void AddPlayerToFriend(FriendInfo info);
        [MsgMethod(19)] void FriendMaxLimit();
        [MsgMethod(20)] void InvitePlayerJoinRoom(Guid guid, string name);
        [MsgMethod(21)] void ReturnAllFriend(Dictionary<Guid, FriendInfo> dic);
        [MsgMethod(22)] void ReturnApplyFriend(Dictionary<Guid, FriendInfo> dic);
        [MsgMethod(23)] void ReturnRefreshFriend(Collections.Queue<PlayerInfo> plys);
        [MsgMethod(24)] void ReturnFindFriend(FriendPlayerInfo info);
        [MsgMethod(25)] void SendChatPlayerInfo(ChatPlayerInfo info);
    }

    [MsgType8(12)]
    public interface IWorldFromClient
    {
        // Answered by IClientPlayer.SendChatPlayerInfo.
        [MsgMethod(0)] void GetChatPlayerInfo(Guid guid);
        /// <summary>
        /// This returns a bool that the client reads, and it takes no arguments.
        /// </summary>
        [MsgMethod(1)] bool DateIsValid();
        [MsgMethod(2)] List<AnchorInfo> GetAnchorInfoList();
        [MsgMethod(3)] string GetActivityDesc();
    }

    [MsgType8(13)]
    public interface IWorldPlayerFromClient
    {
        [MsgMethod(0)] void TeamReady(Guid guid, bool ready);
        [MsgMethod(1)] void TeamStart(Guid guid);
        [MsgMethod(2)] void TeamExit(Guid guid);
        [MsgMethod(3)] void FormTeamRemovePlayer(int teamId, Guid guid);
    }

    // Each takes the sender's guid first; the answers come back through IClientPlayer.
    [MsgType8(14)]
    public interface IWorldFriendFromServer
    {
        [MsgMethod(0)] void ApplyFriend(Guid guid, Guid target);
        [MsgMethod(1)] void RemoveFriend(Guid guid, Guid target);
        [MsgMethod(2)] void FriendAgree(Guid guid, Guid target);
        [MsgMethod(3)] void FriendIgnore(Guid guid, Guid target);
        [MsgMethod(4)] void GetFriendsToClient(Guid guid);
        [MsgMethod(5)] void RefreshFriend(Guid guid);
        [MsgMethod(6)] void FindFriendByUserId(Guid guid, int userId);
        [MsgMethod(7)] void FindFriendByName(Guid guid, string name);
    }

    /// <summary>
    /// This interface and IServerBattlePlayer are what the client sends on in a battle.
    /// IServerBattlePlayerNet covers joining the scene, and IServerBattlePlayer covers the player's
    /// actions in it.
    /// </summary>
    [MsgType8(15)]
    public interface IServerBattlePlayerNet
    {
        /// <summary>
        /// The bool result is what the client reads back to know whether the battle connection was
        /// accepted.
        /// </summary>
        [MsgMethod(0)] bool Verify(Guid sceneId, Guid playerGuid, int checkFlag, bool isFirstLogin, uint nextReciveId);
        [MsgMethod(1)] void EnterSceneSuccess();
        [MsgMethod(2)] void VideoLog(string msg);
    }

    [MsgType8(16)]
    public interface IClientBattlePlayerNet
    {
        [MsgMethod(0)] void EnterSceneStart(SceneAsyncData sceneData);
        [MsgMethod(1)] void ReLogin(uint serialNumber);
        [MsgMethod(2)] void ToLogin();
    }

    [MsgType8(17)]
    public interface IServerBattlePlayer
    {
        [MsgMethod(0)] void UseSkill(int skillId, int pos);
        [MsgMethod(1)] void TalkEnd();
        [MsgMethod(2)] void PoliceApply();
        [MsgMethod(3)] void PoliceGiveUp();
        [MsgMethod(4)] void KillSelf();
        [MsgMethod(5)] void TalkOrder(int order);
        [MsgMethod(6)] bool ExitBattle();
        [MsgMethod(7)] void ShowVote();
        /// <summary>
        /// This sends only the mode. IClientBattleScene.PlayerChangeGameMode receives it with the
        /// player's position first.
        /// </summary>
        [MsgMethod(8)] void PlayerChangeGameMode(int mode);
        [MsgMethod(9)] void RemovePlayer(int pos);
        /// <summary>
        /// This is sent as talk id, position, player id. IClientBattlePlayer.WolfTalk arrives in
        /// another order, position first, with a role id added.
        /// </summary>
        [MsgMethod(10)] void WolfTalk(int talkId, int pos, int plyId);
        [MsgMethod(11)] void PlayAudio();
        [MsgMethod(12)] void StopAudio();
        /// <summary>
        /// This sends only the flag. IClientBattleScene.PlayerBattleReady delivers a ready flag
        /// together with a player position.
        /// </summary>
        [MsgMethod(13)] void BattleReady(bool ready);
        [MsgMethod(14)] void BattleStartMatch(bool start);
        /// <summary>
        /// Both result calls carry a single string: a room id on success, a message on error.
        /// </summary>
        [MsgMethod(15)] void CreateVideoRoomResult(string roomId);
        [MsgMethod(16)] void CreateVideoRoomResultError(string msg);
        [MsgMethod(17)] void JoinVideoSuccessResult(string sn);
    }

    // The client makes a sender on it but sends nothing.
    [MsgType8(18)]
    public interface IServerBattleScene
    {
    }

    [MsgType8(19)]
    public interface IClientBattlePlayer
    {
        [MsgMethod(0)] void StartSkill(int skill_id, int dead_pos);
        [MsgMethod(1)] void PlayerGroup(int pos, int group);
        [MsgMethod(2)] void CreateVideoRoom();
        [MsgMethod(3)] void JoinVideoRoom(string roomID);
        [MsgMethod(4)] void StartWolfKill();
        [MsgMethod(5)] void KillPlayer(int ply_pos, int kill_pos);
        [MsgMethod(6)] void StartWitchSave(int kill_pos);
        [MsgMethod(7)] void StartWitchDrug();
        [MsgMethod(8)] void StartSeer();
        [MsgMethod(9)] void StartHunter();
        [MsgMethod(10)] void StartGuard(int guard_pos);
        [MsgMethod(11)] void SkillOptEnd();
        [MsgMethod(12)] void PoliceChange();
        [MsgMethod(13)] void PlayerVote(int type, List<int> target_list);
        [MsgMethod(14)] void WolfTalk(int ply_pos, int talk_id, int target_id, int role_id);
        [MsgMethod(15)] void UpdatePlayerState(List<PlayerBattleState> state_list);
        /// <summary>
        /// This has the same three arguments as IClientBattleScene.VoteResult but a different
        /// interface and method id, so the two are separate calls.
        /// </summary>
        [MsgMethod(16)] void ShowVoteResult(Dictionary<int, List<int>> vote_dic, List<int> rst_list, bool is_police);
    }

    // PlayerPoliceGiveUp and BattleOver come here rather than to ClientBattleNet's copies: they
    // travel in order with the other battle calls on the player's queue.
    [MsgType8(20)]
    public interface IClientBattleScene
    {
        [MsgMethod(0)] void CreateObject(ObjectBattleAsyncData data);
        /// <summary>
        /// This is the array form of CreateObject, sent as one message.
        /// </summary>
        [MsgMethod(1)] void CreateObjects(ObjectBattleAsyncData[] datas);
        [MsgMethod(2)] void DestroyScene(Guid guid);
        [MsgMethod(3)] void DestroyCharacter(int char_id);
        [MsgMethod(4)] void EnterSceneEnd(ScenePlayersData players);
        [MsgMethod(5)] void BattleStart();
        [MsgMethod(6)] void BattleStage(int stage, int day);
        [MsgMethod(7)] void DeadList(List<int> list);
        [MsgMethod(8)] void VoteResult(Dictionary<int, List<int>> vote_dic, List<int> rst_list, bool is_police);
        [MsgMethod(9)] void PlayerPoliceGiveUp(int pos);
        [MsgMethod(10)] void BattleOver(int win_group, BattleRecords record);
        [MsgMethod(11)] void PoliceList(List<int> list);
        [MsgMethod(12)] void PolicePlayer(int pos);
        [MsgMethod(13)] void PlayerTalk(int pos, float time, int next_pos);
        [MsgMethod(14)] void TalkOrder(int order);
        [MsgMethod(15)] void PlayerOfflineTalk(int pos, float time);
        [MsgMethod(16)] void SetJoinVideoSn(int pos, string sn);
        [MsgMethod(17)] void PlayerOnLine(int ply_pos, bool is_online);
        [MsgMethod(18)] void PlayerExitBattle(int ply_pos);
        [MsgMethod(19)] void PlayerKillSelf(int pos);
        [MsgMethod(20)] void PlayAudio(Guid plyGuid, int end_time);
        /// <summary>
        /// PlayAudio, StopAudio and JoinAudio name the player by Guid, while the other calls here
        /// use int positions.
        /// </summary>
        [MsgMethod(21)] void StopAudio(Guid plyGuid);
        [MsgMethod(22)] void JoinAudio(Guid plyGuid, bool is_join);
        [MsgMethod(23)] void AddBattlePlayer(ObjectBattleAsyncData ply_data);
        [MsgMethod(24)] void PlayerChars(Dictionary<int, int> char_dic);
        [MsgMethod(25)] void PlayerBattleReady(int ply_pos, bool ready);
        [MsgMethod(26)] void PlayerRemove(int ply_pos);
        [MsgMethod(27)] void OwnerPlayer(int ply_pos);
        [MsgMethod(28)] void StartWorldMatch(bool start);
        [MsgMethod(29)] void PlayerGiveGift(int from_ply, int to_ply, int gift_id);
        [MsgMethod(30)] void PlayerChangeGameMode(int ply_pos, int mode);
    }
}

namespace Game.NetInterface
{
    // Game server connection before a Player exists: verify the login's account and check, create
    // the player if the server asks for one, log client errors.
    [MsgType8(21)]
    public interface IServerPlayerNet
    {
        /// <summary>
        /// ClientNetMgr.OnConnectedVerify sends this right after asking IServerService to use the
        /// "Player" service. It passes the login data's account and check, the current SDK's
        /// platform id and GameMain's device data.
        /// </summary>
        [MsgMethod(0)] void Verify(string account, string check, int platformId, DevicesData device);
        /// <summary>
        /// The icon pair appears here as customIcon then iconId, the reverse of IPlayer.SetIcon's
        /// order.
        /// </summary>
        [MsgMethod(1)] void CreatePlayer(string name, string customIcon, int iconId);
        /// <summary>
        /// ClientNetMgr.SendClientLog sends this only while connected, and returns false otherwise.
        /// </summary>
        [MsgMethod(2)] void ClientLog(LogLevel level, string log);
    }

    // Answers to IServerPlayerNet: a failed verify, a request to create the player, the create
    // result, and the player's data once verified.
    [MsgType8(22)]
    public interface IClientPlayerNet
    {
        /// <summary>
        /// ClientNetMgr treats CheckFail as a cue to log in again while Player.Me exists. Every
        /// other error, and CheckFail before a player exists, is broadcast to the screens as
        /// VerifyCallBackUI.
        /// </summary>
        [MsgMethod(0)] void VerifyCallBack(VerifyError error);
        [MsgMethod(1)] void RequestCreatePlayer();
        [MsgMethod(2)] void CreatePlayerResult(eCreatePlayerResult result);
        /// <summary>
        /// ClientNetMgr replaces Player.Me with a player built from this data and chains its
        /// messageSink as the connection's Next. It opens the home scene only when no player
        /// existed before.
        /// </summary>
        [MsgMethod(3)] void EnterGame(PlayerAsyncData data);
    }
}

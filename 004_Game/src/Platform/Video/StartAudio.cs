/*
 * Starts hearing one player in the battle's voice room: once this player and that one are in the
 * room (the player's video_sn known), pulls the player's sound stream, and finishes when the
 * service takes the call; after a refusal it tries again in the join retry time.
 */
using Game.Battles.Scenes;
using Game.Commands;
using UnityEngine;
using static Game.MyLog;

namespace Game.Platform.Video
{
    public class StartAudio : BaseCommand
    {
        public Game.Battles.Datas.PlayerBattleAsyncData plyData;
        public BattleScene scene;
        float wait;

        protected override void OnUpdate(FrameTimer ft)
        {
            base.OnUpdate(ft);
            if ((wait -= Time.deltaTime) > 0)
                return;
            if (scene.video == null || !scene.inVideoRoom || string.IsNullOrEmpty(plyData.video_sn))
                return;
            int ret = scene.video.StartPullAudioStream(plyData.video_uid, plyData.video_sn);
            Log.Invoke("StartPullAudioStream({0},{1}) ret:{2}", plyData.video_uid, plyData.video_sn, ret);
            if (ret == 0)
                ToFinish();
            else
                wait = Singleton<TableBaseMgr>.singleton.values.join_vieo_room_retry_time;
        }
    }
}

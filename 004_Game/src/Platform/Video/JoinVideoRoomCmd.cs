/*
 * Joins the battle scene's video room and retries it from a countdown. time is the seconds left
 * before the next TryJoin, and -1 means nothing is scheduled. A failed JoinRoom schedules a retry
 * after the configured retry time, and a call that returns 0 schedules another attempt after the
 * create timeout. A missing player sets the countdown to 0, so the attempt repeats on the next
 * update.
 */
using UnityEngine;

namespace Game.Platform.Video
{
    public class JoinVideoRoomCmd : Game.Commands.BaseCommand
    {
    	public Game.Battles.Scenes.BattleScene scene;
        public float time = -1;

        public IVideo video
        {
            get
            {
                // Reads through scene on every access, so scene must be set before the command
                // starts.
                return scene.video;
            }
        }

        public void TryJoin()
        {

            // Without a video backend it returns with time unchanged; after a countdown has fired,
            // time is already -1, so retries stop.
            if (video == null)
            {
                return;
            }
            if (scene.player == null)
            {
                time = 0;
				return;
            }
            // A return value of 0 is treated as success and anything else as failure.
            int err = video.JoinRoom(scene.curVideoRoomID, scene.player.data.video_uid, scene.player.data.video_usign);

            if (err != 0)
            {
                time = Singleton<TableBaseMgr>.singleton.values.join_vieo_room_retry_time;
            }
            else
            {
                time = Singleton<TableBaseMgr>.singleton.values.create_video_room_max_time_out;
            }
            MyLog.Log("try join room {0}", err);
        }

        protected override void OnStart()
        {
            base.OnStart();
            TryJoin();
        }

        protected override void OnUpdate(FrameTimer ft)
        {
            base.OnUpdate(ft);
            if (time >= 0)
            {
                // Fires once the remaining time fits in this frame. For example, 0.5 with frames
                // of 0.2 goes to 0.3, then 0.1, and the third frame fires since 0.1 <= 0.2.
                if (time <= Time.deltaTime)
                {
                    // Resetting to -1 before TryJoin lets TryJoin choose the next countdown, or
                    // leave it off when it returns early.
                    time = -1;
                    TryJoin();
                }
                else
                {
                    time -= Time.deltaTime;
                }
            }
        }
    }

}

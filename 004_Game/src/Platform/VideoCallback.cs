/*
 * MonoBehaviour whose one-string methods receive video room callbacks (create, join, errors, lost
 * connection, users going offline) and pass each one to the video object of the current scene.
 * That target is looked up again on every access through curVideo. A callback that arrives when
 * the current scene is not a BattleScene, or its video is null, is only logged or dropped.
 */
using Game.Battles.Scenes;
using Game.UI;
using static Game.MyLog;
using UnityEngine;

namespace Game.Platform
{
    class VideoCallback: MonoBehaviour
    {
        public IVideo curVideo
        {
            get
            {
                // Gives null, not an error, when no battle scene is current.
                BattleScene bs = Singleton<SceneMgr>.singleton.curScene as BattleScene;
                if (bs != null)
                {
                    return bs.video;
                }
                return null;
            }
        }

        public void onCreateSuccess(string roomid)
        {
            Log.Invoke("onCreateSuccess call back roomid:{0}", roomid);
            // curVideo is read twice, so the null check and the call each look the scene up again.
            if(curVideo != null)
            {
                curVideo.OnCreateSuccess(roomid);
            }
        }

        public void onCreateError(string error)
        {
            Log.Invoke("onCreateError call back msg:{0}", error);
            if (curVideo != null)
            {
                curVideo.OnCreateError(error);
            }
        }

        public void onJoinSuccess(string sn)
        {
            Log.Invoke("onJoinSuccess call back sn:{0}", sn);
            if (curVideo != null)
            {
                curVideo.OnJoinSuccess(sn);
            }
        }

        public void onJoinError(string error)
        {
            Log.Invoke("onJoinError call back sn:{0}", error);
            if (curVideo != null)
            {
                curVideo.OnJoinError(error);
            }
        }

        public void onErrorInfo(string info)
        {
            Log.Invoke("onErrorInfo call back info:{0}", info);
            if (curVideo != null)
            {
                curVideo.OnErrorInfo(info);
            }
        }

        public void onConnectionLost(string info)
        {
            Log.Invoke("onConnectionLost call back info:{0}", info);
            if (curVideo != null)
            {
                curVideo.OnConnectionLost(info);
            }
        }

        /// <summary>
        /// The two offline callbacks are not logged and differ only in the flag: false here, true
        /// in onUserOfflinePassive.
        /// </summary>
        public void onUserOfflineActive(string uid)
        {
            if(curVideo != null)
            {
                curVideo.OnAudioUserOffline(false, uid);
            }
        }

        public void onUserOfflinePassive(string uid)
        {
            if (curVideo != null)
            {
                curVideo.OnAudioUserOffline(true, uid);
            }
        }
    }
}

/*
 * Stands in for the voice and video service and its SDK on the phone's Java side (see JavaSide.cs).
 * Calls answer 0 when done, else -1. createRoom makes a room and joinRoom puts this user in one
 * (any room: the service is shared by every player, this stand-in sees only this one), each
 * answering through UnitySendMessage to the GameMain object's VideoCallback (onCreateSuccess with
 * the room, onJoinSuccess with the user's stream number). In a room the microphone opens and
 * closes (muteLocalAudioStream: the battle's push-to-talk) and other users' sound is pulled by
 * their stream number. There is no camera: no video frame ever comes.
 */
using System.Collections.Generic;

namespace UnityEngine
{
    public class UnityVideoInterface
    {
        const string Receiver = "GameMain";
        static readonly UnityVideoInterface sInstance = new UnityVideoInterface();
        static int sNext;
        public string room, uid, sn;
        public bool micOpen;
        public readonly HashSet<string> pulled = new HashSet<string>();

        public static UnityVideoInterface getInstance() { return sInstance; }
        public void initVideo(object activity) { }

        public int createRoom(string uid, string usign)
        {
            JavaSide.UnitySendMessage(Receiver, "onCreateSuccess", "room" + ++sNext);
            return 0;
        }

        public int joinRoom(string roomID, string uid, string usign)
        {
            if (string.IsNullOrEmpty(roomID))
                return -1;
            leaveRoom();
            room = roomID;
            this.uid = uid;
            sn = (++sNext).ToString();
            JavaSide.UnitySendMessage(Receiver, "onJoinSuccess", sn);
            return 0;
        }

        public int leaveRoom()
        {
            room = sn = null;
            micOpen = false;
            pulled.Clear();
            return 0;
        }

        int InRoom() { return room != null ? 0 : -1; }

        public int muteLocalAudioStream(bool mute) { micOpen = room != null && !mute; return InRoom(); }
        public void closeMic() { micOpen = false; }
        public int startPullAudioStream(string uid, string sn) { if (room != null) pulled.Add(sn); return InRoom(); }
        public int stopPullAudioStream(string uid, string sn) { return room != null && pulled.Remove(sn) ? 0 : -1; }
        public int preConvertUser(string uid, string sn) { return InRoom(); }
        public int convertUser(string uid, string sn, bool showVideo) { return InRoom(); }

        public bool hasAvailableFrame() { return false; }
        public bool hasAvailableLocalFrame() { return false; }
        public long getTextureData() { return 0; }
        public long getLocalTextureData() { return 0; }
        public void recycleTextureData() { }
        public void recycleLocalTextureData() { }
        public int getRemoteWidth() { return 640; }
        public int getRemoteHeight() { return 640; }
        public int getLocalWidth() { return 640; }
        public int getLocalHeight() { return 640; }
        public void startPreview() { }
        public void stopPreview() { }
        public void destroy() { leaveRoom(); }

        public void openFaceuWithID(string faceuID) { }
        public void openFaceuWithIDAndPath(string faceuID, string path) { }
        public void stopFaceu() { }
        public void openBeauty(bool open) { }
        public bool deviceIsSupportBeauty() { return true; }
        public bool deviceIsSupportFaceu() { return true; }
    }
}

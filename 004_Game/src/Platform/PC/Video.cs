using System;
namespace Game.Platform.PC
{
  
    public class Video : IVideo
    {
        public Video()
        {
        }

        public override bool Create()
        {
            return true;
        }

        public override void Destroy()
        {
            MyLog.Log("win Destroy");
        }

        public override int GetHeight()
        {
            // Remote and local sizes are fixed at 640, so any layout computed from them is square
            // on desktop.
            return 640;
        }

        public override int GetLocalHeight()
        {
            return 640;
        }

        public override IntPtr GetLocalTextureData()
        {
            // Paired with HasAvailableLocalFrame returning true, so a frame consumer sees a frame
            // as ready and must check for IntPtr.Zero before reading pixels.
            return IntPtr.Zero;
        }

        public override void RecycleLocalTextureData()
        {
        }

        public override int GetLocalWidth()
        {
            return 640;
        }

        public override IntPtr GetTextureData()
        {
            return IntPtr.Zero;
        }

        public override int GetWidth()
        {
            // Remote width is defined as the local width, so the two always match here.
            return GetLocalWidth();
        }

        public override bool HasAvailableFrame()
        {
            // Always true, so an update loop that polls this calls GetTextureData every frame and
            // gets IntPtr.Zero back.
            return true;
        }


        public override int CreateRoom(string uid, string usign)
        {
            MyLog.Log("win CreateRoom uid:{0},usign:{1}", uid, usign);
            return 0;
        }

        public override void CloseMic()
        {
            MyLog.Log("win CloseMic");
        }

        public override int ConvertUserImp(string uid, string sn, bool showVide)
        {
            // The showVide flag is accepted but ignored.
            MyLog.Log("win ConvertUser uid:{0},sn:{1}",uid,sn);
            return 0;
        }

        public override int JoinRoom(string roomID, string uid, string usign)
        {
            return 0;
        }

        public override int PreConvertUser(string uid, string sn)
        {
            MyLog.Log("win PreConvertUser {0}", uid,sn);
            // Returns a nonzero code, unlike the other room calls here that return 0, so a caller
            // that treats 0 as success takes its failure path.
            return -1000111;
        }

        public override void RecycleTextureData()
        {
        }

        public override void StartPreview()
        {
            MyLog.Log("win StartPreview");
        }

        public override void StopPreview()
        {
            MyLog.Log("win StopPreview");
        }

        public override bool HasAvailableLocalFrame()
        {
            return true;
        }

        public override int MuteLocalAudioStream(bool mute)
        {
            return 0;
        }

        public override int StartPullAudioStream(string uid, string sn)
        {
            return 0;
        }

        public override int StopPullAudioStream(string uid, string sn)
        {
            return 0;
        }

        public override void OpenFaceuWithID(string faceuID)
        {
           
        }

        public override void OpenFaceuWithIDAndPath(string faceuID, string path)
        {
            
        }

        public override void StopFaceu()
        {
            
        }

        public override void OpenBeauty(bool open)
        {
            
        }

        public override bool deviceIsSupportBeauty()
        {
            return true;
        }

        public override bool deviceIsSupportFaceu()
        {
            return true;
        }

        public override int LeaveRoom()
        {
            return 0;
        }
    }


}

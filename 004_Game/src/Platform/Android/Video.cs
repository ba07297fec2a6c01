/*
 * The voice and video service on Android: each call goes to the phone's Java side through
 * AndroidMgr (the service answers through VideoCallback). Where the Java side can't be called the
 * call is logged and gives VideoCfg's defaults.
 */
using System;
using UnityEngine;

namespace Game.Platform.Android
{
    /// <summary>
    /// Every IVideo member is forwarded to one Java object. The calls go through
    /// AndroidMgr.SafeCall, which takes a default value and gives it back when the Java call can't
    /// be made.
    /// </summary>
    public class Video : IVideo
    {
        /// <summary>
        /// Set by Create from the Java class's getInstance, or left null if that call fails. Every
        /// other member calls on this object, so Create has to run first.
        /// </summary>
        private AndroidJavaObject videoObj;

        /// <summary>
        /// Used by the members that return an int status. When the call can't be made they get
        /// VideoCfg.defualtError; StartAudio treats 0 as success.
        /// </summary>
        int Call(string fun, params object[] args)
        {
            return AndroidMgr.SafeCall<int>(VideoCfg.defualtError, videoObj, fun, args);
        }

        /// <summary>
        /// Used by the yes/no queries; a failed call reads as false, so a missing frame or an
        /// unsupported feature looks the same as a failure.
        /// </summary>
        bool Is(string fun)
        {
            return AndroidMgr.SafeCall<bool>(false, videoObj, fun);
        }

        /// <summary>
        /// The Java side hands a buffer address back as a long, which is wrapped here. A failed
        /// call gives 0, which becomes IntPtr.Zero; ShowLocalVideoCmd checks for that before
        /// loading the texture.
        /// </summary>
        IntPtr Data(string fun)
        {
            return new IntPtr(AndroidMgr.SafeCall<long>(0, videoObj, fun));
        }

        /// <summary>
        /// Returns the bool that SafeCall gives for initVideo, which is passed the Unity player
        /// object.
        /// </summary>
        public override bool Create()
        {
            var _class = AndroidMgr.singleton.GetAndroidClass("com.welnodor.unityvideo.UnityVideoInterface");
            videoObj = AndroidMgr.SafeCall<AndroidJavaObject>(null, _class, "getInstance");
            // If getInstance failed, videoObj is null here and initVideo goes through SafeCall
            // with that null target.
            return AndroidMgr.SafeCall(videoObj, "initVideo", AndroidMgr.singleton.GetUnityPlayer());
        }

        /// <summary>
        /// Height and width of the remote stream, falling back to the VideoCfg defaults when the
        /// call fails.
        /// </summary>
        public override int GetHeight()
        {
            return AndroidMgr.SafeCall<int>(VideoCfg.defaultHeight, videoObj, "getRemoteHeight");
        }

        public override int GetWidth()
        {
            return AndroidMgr.SafeCall<int>(VideoCfg.defaultWidth, videoObj, "getRemoteWidth");
        }

        /// <summary>
        /// ShowLocalVideoCmd rebuilds its texture whenever this local width or the local height
        /// changes.
        /// </summary>
        public override int GetLocalWidth()
        {
            return AndroidMgr.SafeCall<int>(VideoCfg.defaultLocalWidth, videoObj, "getLocalWidth");
        }

        public override int GetLocalHeight()
        {
            return AndroidMgr.SafeCall<int>(VideoCfg.defaultLocalHeight, videoObj, "getLocalHeight");
        }

        public override int CreateRoom(string uid, string usign)
        {
            return Call("createRoom", uid, usign);
        }

        public override int JoinRoom(string roomID, string uid, string usign)
        {
            return Call("joinRoom", roomID, uid, usign);
        }

        public override int LeaveRoom()
        {
            return Call("leaveRoom");
        }

        public override int PreConvertUser(string uid, string sn)
        {
            return Call("preConvertUser", uid, sn);
        }

        /// <summary>
        /// showVideo is passed straight through; ShowLocalVideoCmd sets it for doodle-mode games.
        /// </summary>
        public override int ConvertUserImp(string uid, string sn, bool showVideo)
        {
            return Call("convertUser", uid, sn, showVideo);
        }

        public override void CloseMic()
        {
            AndroidMgr.SafeCall(videoObj, "closeMic");
        }

        public override bool HasAvailableFrame()
        {
            return Is("hasAvailableFrame");
        }

        /// <summary>
        /// Pairs with RecycleTextureData. The local pair is used once per frame: get the buffer,
        /// copy it into a texture, recycle it, even when the buffer was zero.
        /// </summary>
        public override IntPtr GetTextureData()
        {
            return Data("getTextureData");
        }

        public override void RecycleTextureData()
        {
            AndroidMgr.SafeCall(videoObj, "recycleTextureData");
        }

        public override bool HasAvailableLocalFrame()
        {
            return Is("hasAvailableLocalFrame");
        }

        public override IntPtr GetLocalTextureData()
        {
            return Data("getLocalTextureData");
        }

        public override void RecycleLocalTextureData()
        {
            AndroidMgr.SafeCall(videoObj, "recycleLocalTextureData");
        }

        public override void StartPreview()
        {
            AndroidMgr.SafeCall(videoObj, "startPreview");
        }

        public override void StopPreview()
        {
            AndroidMgr.SafeCall(videoObj, "stopPreview");
        }

        public override void Destroy()
        {
            AndroidMgr.SafeCall(videoObj, "destroy");
        }

        public override int MuteLocalAudioStream(bool mute)
        {
            return Call("muteLocalAudioStream", mute);
        }

        /// <summary>
        /// StartAudio counts a 0 result as the stream being taken, and retries anything else after
        /// the join retry time.
        /// </summary>
        public override int StartPullAudioStream(string uid, string sn)
        {
            return Call("startPullAudioStream", uid, sn);
        }

        public override int StopPullAudioStream(string uid, string sn)
        {
            return Call("stopPullAudioStream", uid, sn);
        }

        public override void OpenFaceuWithID(string faceuID)
        {
            AndroidMgr.SafeCall(videoObj, "openFaceuWithID", faceuID);
        }

        public override void OpenFaceuWithIDAndPath(string faceuID, string path)
        {
            AndroidMgr.SafeCall(videoObj, "openFaceuWithIDAndPath", faceuID, path);
        }

        public override void StopFaceu()
        {
            AndroidMgr.SafeCall(videoObj, "stopFaceu");
        }

        public override void OpenBeauty(bool open)
        {
            AndroidMgr.SafeCall(videoObj, "openBeauty", open);
        }

        /// <summary>
        /// A false result here also covers a call that couldn't be made.
        /// </summary>
        public override bool deviceIsSupportBeauty()
        {
            return Is("deviceIsSupportBeauty");
        }

        public override bool deviceIsSupportFaceu()
        {
            return Is("deviceIsSupportFaceu");
        }
    }
}

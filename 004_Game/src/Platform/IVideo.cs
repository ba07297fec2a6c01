using System;
using System.Collections.Generic;  //这个所在的Assembly:mscorlib.dll
using System.Text;  //这个所在的Assembly:mscorlib.dll

namespace Game.Platform
{
    public abstract class IVideo
    {
        /// <summary>
        /// 创建视频流
        /// </summary>
        /// <returns></returns>
        public abstract bool Create();

        public abstract int GetHeight();
        public abstract int GetWidth();
        public abstract int GetLocalWidth();
        public abstract int GetLocalHeight();


        #region 事件Event
        //创建房间成功,返回房间ID
        public event Action<string> onCreateSuccess;

        //创建房间错误,返回错误信息
        public event Action<string> onCreateError;

        //加入房间成功
        public event Action<string> onJoinSuccess;

        //加入房间错误,返回错误信息
        public event Action<string> onJoinError;
        //错误信息通知,错误信息字符串
        public event Action<string> onErrorInfo;
        //Socket连接断开事件
        public event Action<string> onConnectionLost;

        //音频通话中, 对方静音时的回调
        public event Action<bool, string> onAudioUserOffline;

        /// <summary>
        /// 个转换完成
        /// </summary>
        public event Action<string, string, bool> onConvertUser;
        #endregion

        #region 事件调用
        public int ConvertUser(string uid, string sn,bool showVideo)
        {
            var ret = ConvertUserImp(uid, sn, showVideo);
            if (onConvertUser!=null)
            {
                onConvertUser(uid, sn, showVideo);
            }
            return ret;
        }
        /// <summary>
        /// 开启视频预览
        /// </summary>
        public void OnStartPreview()
        {
			UnityEngine.Debug.Log("***************** set videoState  true *********************");

            Game.UI.FaceUCore.videoState = true;
            Game.UI.FaceUCore.FaceUPlay(Game.UI.FaceUCore.curChoiceFaceU);
            StartPreview();
        }

        public virtual void StartPreview()
        {

        }


        public virtual void StopPreview()
        {

        }
        /// <summary>
        /// 关闭视频预览
        /// checkByVideoState
        /// </summary>
        public void OnStopPreView()
        {
            Game.UI.FaceUCore.videoState = false;
            Game.UI.FaceUCore.FaceUStop();
            StopPreview();
        }

        public void OnCreateSuccess(string roomid)
        {
            if (onCreateSuccess != null)
            {
                onCreateSuccess(roomid);

            }
        }
        public void OnCreateError(string error)
        {
            if (onCreateError != null)
            {
                onCreateError(error);

            }
        }

        public void OnJoinSuccess(string sn)
        {
            if (onJoinSuccess != null)
            {
                onJoinSuccess(sn);

            }
        }

        //加入房间错误,返回错误信息
        public void OnJoinError(string error)
        {
            if (onJoinError != null)
            {
                onJoinError(error);

            }
        }
        //错误信息通知,错误信息字符串
        public void OnErrorInfo(string info)
        {
            if (onErrorInfo != null)
            {
                onErrorInfo(info);

            }
        }
        //Socket连接断开事件
        public void OnConnectionLost(string info)
        {
            if (onConnectionLost != null)
            {
                onConnectionLost(info);

            }

        }

        //视频通话中, 对方静音时的回调
        public void OnAudioUserOffline(bool bPassive, string uid)
        {
            if (onAudioUserOffline != null)
            {
                onAudioUserOffline(bPassive, uid);

            }

        }
        #endregion
        #region 函数Method

        //创建会议室
		public abstract int CreateRoom(string uid, string usign);

        //加入一个会议室
		public abstract int JoinRoom(string roomID, string uid, string usign);

        //离开会会议室
		public abstract int LeaveRoom();

        /**
         * 预转换, 需要转换的那一方调用
         * @  param sn    SN
         * @ return 结果码 OK/ERR_TKEN_OVERDUE/ERR_STATE/ERR_TIMEOUT等
         */
		public abstract int PreConvertUser(string uid, string sn);

        /**
         * 根据sn进行最终转换, 在转换接受方线程调
         * @ param sn
         * @ return 结果码 OK/ERR_TKEN_OVERDUE/ERR_STATE/ERR_TIMEOUT等
         */
		public abstract int ConvertUserImp(string uid, string sn, bool showVideo);


        /// <summary>
        /// 关闭本地采集音频，发送给远端
        /// </summary>
        public abstract void CloseMic();

        /// <summary>
        /// 检测是否有视频帧
        /// Unity环境中需要在Update方法中调用,用于检查视频SDK是否有新的视频画面可以更新,
        /// 如果有可用的视频画面(即可用的视频帧), 则使用 <strong>getImage</strong> 更新UI中的视频画面.
        /// </summary>
        /// <returns></returns>
        public abstract bool HasAvailableFrame();



        /// <summary>
        /// 获取视频帧.  Unity环境中，若 {@link com.yysdk.mobile.video.PixelBufferGetter#hasAvailableFrame()} 返回
        /// true, 就要调用此方法来得到已解码的视频数据. 这些视频数据将用于更新UI.
        /// 如果 {@link com.yysdk.mobile.video.PixelBufferGetter#hasAvailableFrame()} 返回false, 调用者也应该调用
        /// 此方法, 方法的返回值不一定为空.
        ///
        /// @return   若该方法返回空, 表面当前没有可用的视频流; 若不为空, 则返回一个
        ///           {@link com.yysdk.mobile.video.ByteArrayWrapper}实例, 该实例中包含显示视频数据, 其中YV12格式.
        ///           { Length = > width*height*2} pixel data which will be used for later UI drawing. Note please
        ///           ALWAYS check for the return value of this function, non-null return value
        ///           means certain encoded data is available and can be used for decoding yv12
        ///           image, otherwise nothing can be done...
        /// </summary>
        /// <returns></returns>
        public abstract IntPtr GetTextureData();

        /// <summary>
        /// {@link com.yysdk.mobile.video.PixelBufferGetter#getTextureData()} 的对应的函数, 在更新完UI之后, 应该调用此函数, 以便回收已经使用完的视频帧
        /// ,C++底层重复使用这些数据帧, 节省内存资源.
        /// </summary>
        public abstract void RecycleTextureData();


        /// <summary>
        /// Unity环境中，检查本地视频SDK是否有新的视频画面可以更新,
        /// 如果有可用的视频画面(即可用的视频帧)
        /// 则使用{ @link VideoSdkEngine#getVideoImage()}获取视频数据,
        //// 使用这个数据更新用于显示视频画面的UI控件.
        /// </summary>
        /// <returns></returns>
        public abstract bool HasAvailableLocalFrame();


        /// <summary>
        /// 获取视频帧.  Unity环境中，若 {@link #hasFrameToGfx()} 返回
        /// true, 就要调用此方法来得到已解码的视频数据. 这些视频数据将用于更新视频帧.
        ///
        /// @return   若该方法返回空, 表面当前没有可用的视频流; 若不为空, 则返回视频数据
        /// </summary>
        /// <returns></returns>
        public abstract IntPtr GetLocalTextureData();

        /// <summary>
        /// { @link #getVideoFrameToGfx()} 的对应的函数, 在更新完106UI之后, 应该调用此函数, 以便回收已经使用完的视频帧,
        /// C++底层重复使用这些数据帧, 节省内存资源.
        /// </summary>
        public abstract void RecycleLocalTextureData();

        /// <summary>
        ///运行模式切换为后台, 关闭视频显示和视频流的接收
        ///PreView模式切换为后台模式的时候调用此时会关闭摄像头, 如果还有音频的情况下, 音频继续保持上传状态.
        ///因为我们OpenGL占用内存比较大, ANDROID会随时处回收后台程序，
        ///为了避免回收再打开的时候出现贴图丢失，
        ///我们在此时删除贴图，切换到前台之后重新创建
        ///UI 需要间隔0.5秒左右才能跳转，是因为需要在这段时间清理贴图占用的内存
        /// </summary>
        /// 
        /// 
        public abstract void Destroy();

        /// <summary>
        /// 是否关闭本地采集音频，发送给远端
        /// </summary>
        /// <param name="mute"></param>
        /// <returns></returns>
        public abstract int MuteLocalAudioStream(bool mute);

        /// <summary>
        /// 开始拉对方的声音流
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        public abstract int StartPullAudioStream(string uid, string sn);

        /// <summary>
        ///停止拉对方的声音流
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        public abstract int StopPullAudioStream(string uid, string sn);
        #endregion


        public abstract void OpenFaceuWithID(string faceuID);

        public abstract void OpenFaceuWithIDAndPath(string faceuID, string path);

        public abstract void StopFaceu();

        public abstract void OpenBeauty(bool open);
        public abstract bool deviceIsSupportBeauty();

        public abstract bool deviceIsSupportFaceu();
    }
}

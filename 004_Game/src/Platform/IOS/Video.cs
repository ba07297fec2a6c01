using System.Runtime.InteropServices;

namespace Game.Platform.IOS
{
    class Video : IVideo
    {
        /// <summary>
        /// 这里只是创建银视通
        /// </summary>
        /// <returns></returns>
        public override bool Create()
        {
            return true;
        }


        public override  int GetHeight()
        {
            return DLL.getRemoteHeight();
        }

        public override int GetWidth()
        {
            return DLL.getRemoteWidth();
        }

        public override int GetLocalWidth()
        {
            return DLL.getLocalWidth();
        }
        public override int GetLocalHeight()
        {
            return DLL.getLocalHeight();
        }

        public override int CreateRoom(string uid, string usign)
        {
            return DLL.createRoom(uid, usign);
        }

        public override int JoinRoom(string roomID, string uid, string usign)
        {
            return DLL.joinRoom(roomID, uid, usign);
        }

        public override int LeaveRoom()
        {
            return DLL.leaveRoom();
        }

        public override int PreConvertUser(string uid, string sn)
        {
            return DLL.preConvertUser(uid, sn);
        }

        public override int ConvertUserImp(string uid, string sn, bool showVideo)
        {
            return DLL.convertUser(uid, sn, showVideo);
        }
        public int ConvertUser(string uid, string sn)
        {
            return ConvertUserImp(uid, sn, true);
        }
        public override void CloseMic()
        {
            DLL.closeMic();
        }


        /// <summary>
        /// 检测是否有视频帧
        /// Unity环境中需要在Update方法中调用,用于检查视频SDK是否有新的视频画面可以更新,
        /// 如果有可用的视频画面(即可用的视频帧), 则使用 <strong>getImage</strong> 更新UI中的视频画面.
        /// </summary>
        /// <returns></returns>
        public override bool HasAvailableFrame()
        {
            return DLL.hasAvailableFrame();
        }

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
        public override System.IntPtr GetTextureData()
        {
            return DLL.getTextureData();
        }

        /// <summary>
        /// {@link com.yysdk.mobile.video.PixelBufferGetter#getTextureData()} 的对应的函数, 在更新完UI之后, 应该调用此函数, 以便回收已经使用完的视频帧
        /// ,C++底层重复使用这些数据帧, 节省内存资源.
        /// </summary>
        public override void RecycleTextureData()
        {
            DLL.recycleTextureData();
        }

        /// <summary>
        /// Unity环境中，检查本地视频SDK是否有新的视频画面可以更新,
        /// 如果有可用的视频画面(即可用的视频帧)
        /// 则使用{ @link VideoSdkEngine#getVideoImage()}获取视频数据,
        //// 使用这个数据更新用于显示视频画面的UI控件.
        /// </summary>
        /// <returns></returns>
        public override  bool HasAvailableLocalFrame()
        {
            return DLL.hasAvailableLocalFrame();
        }

        /// <summary>
        /// 获取视频帧.  Unity环境中，若 {@link #hasFrameToGfx()} 返回
        /// true, 就要调用此方法来得到已解码的视频数据. 这些视频数据将用于更新视频帧.
        /// 
        /// @return   若该方法返回空, 表面当前没有可用的视频流; 若不为空, 则返回视频数据
        /// </summary>
        /// <returns></returns>
        public override System.IntPtr GetLocalTextureData()
        {
            return DLL.getLocalTextureData();
        }

        /// <summary>
        /// { @link #getVideoFrameToGfx()} 的对应的函数, 在更新完106UI之后, 应该调用此函数, 以便回收已经使用完的视频帧,
        /// C++底层重复使用这些数据帧, 节省内存资源.
        /// </summary>
        public override  void RecycleLocalTextureData()
        {
            DLL.c_recycleLocalByteArr();
        }

        public override  void StartPreview()
        {
            DLL.startPreview();
        }

        public override void StopPreview()
        {
            base.StopPreview();
            DLL.stopPreview();
        }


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
        public  override void Destroy()
        {
            //android接口保留
        }

        /// <summary>
        /// 是否关闭本地采集音频，发送给远端
        /// </summary>
        /// <param name="mute"></param>
        /// <returns></returns>
        public override int MuteLocalAudioStream(bool mute)
        {
            return DLL.muteLocalAudioStream(mute);
        }

        /// <summary>
        /// 开始拉对方的声音流
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        public override int StartPullAudioStream(string uid, string sn)
        {
            return DLL.startPullAudioStream(uid, sn);
        }


        /// <summary>
        ///停止拉对方的声音流
        /// </summary>
        /// <param name="uid"></param>
        /// <param name="sn"></param>
        /// <returns></returns>
        public override int StopPullAudioStream(string uid, string sn)
        {
            return DLL.stopPullAudioStream(uid, sn);
        }

        public override void OpenFaceuWithID(string faceuID)
        {
            DLL.openFaceuWithID(faceuID);
        }

        public override void OpenFaceuWithIDAndPath(string faceuID, string path)
        {
            DLL.openFaceuWithIDAndPath(faceuID, path);
        }

        public override void StopFaceu()
        {
            DLL.stopFaceu();
        }

        public override void OpenBeauty(bool open)
        {
            DLL.openBeauty(open);
        }

        public override bool deviceIsSupportBeauty()
        {
            return DLL.deviceIsSupportBeauty();
        }

        public override bool deviceIsSupportFaceu()
        {
            return DLL.deviceIsSupportFaceu();
        }

        static class DLL
        {
            /// <summary>
            /// 创建会议室
            /// </summary>
            /// <param name="uid"></param>
            /// <param name="usign"></param>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern int createRoom(string uid, string usign);


            /// <summary>
            /// 加入一个会议室
            /// </summary>
            /// <param name="roomid"></param>
            /// <param name="uid"></param>
            /// <param name="usign"></param>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern int joinRoom(string roomid, string uid, string usign);


            /// <summary>
            /// 离开会会议室
            /// </summary>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern int leaveRoom();


            /// <summary>
            /// 转换用户
            /// </summary>
            /// <param name="uid"></param>
            /// <param name="sn"></param>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern int preConvertUser(string uid, string sn);


            /// <summary>
            /// 通过转换拉人视频
            /// </summary>
            /// <param name="uid"></param>
            /// <param name="sn"></param>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern int convertUser(string uid, string sn, bool showVideo);


            /// <summary>
            /// 关闭本地麦克风对外发送音频
            /// </summary>
			[DllImport("__Internal")]
            public static extern void closeMic();


            /// <summary>
            /// 检测是否有视频帧
            /// Unity环境中需要在Update方法中调用用于检查视频SDK是否有新的视频画面可以更新,
            /// 如果有可用的视频画面(即可用的视频帧), 则使用 <strong>getImage</strong> 更新UI中的视频画面.
            /// </summary>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern bool hasAvailableFrame();


            /// <summary>
            /// 获取视频帧
			/// Unity环境中，若 hasAvailableFrame 返回
			/// true, 就要调用此方法来得到已解码的视频数据. 这些视频数据将用于更新UI.
			/// 如果 hasAvailableFrame 返回false, 调用者也应该调用
			/// 此方法, 方法的返回值不一定为空.
			/// 返回值为空, 表面当前没有可用的视频流; 若不为空, 则返回一个
			/// ByteArrayWrapper实例, 该实例中包含显示视频数据, 其中YV12格式.
			/// { Length = > width*height*2} pixel data which will be used for later UI drawing. Note please
			/// ALWAYS check for the return value of this function, non-null return value
			/// means certain encoded data is available and can be used for decoding yv12
			/// image, otherwise nothing can be done...
            /// </summary>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern System.IntPtr getTextureData();


            /// <summary>
            /// getTextureData 的对应的函数, 在更新完UI之后, 应该调用此函数, 以便回收已经使用完的视频
            /// ，C++底层重复使用这些数据，节省内存资源.
            /// </summary>
			[DllImport("__Internal")]
            public static extern void recycleTextureData();


            /// <summary>
            /// 获取SDK采集到的远端视频的宽度
            /// </summary>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern int getRemoteWidth();


            /// <summary>
            /// 获取SDK采集到的远端视频的高度
            /// </summary>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern int getRemoteHeight();

            //get s the local has available frame.

            /// <summary>
            /// Unity环境中，检查本地视频SDK是否有新的视频画面可以更新,
            /// 如果有可用的视频画面(即可用的视频帧)
            /// 则使用<em>getTextureData</em>方法获取视频数据,
            /// 使用这个视频数据构造一个与UI兼容的Texture作为显示视频画面的图片资源.
            /// </summary>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern bool hasAvailableLocalFrame();


            /// <summary>
            /// Unity环境中，若 {@link #hasAvailableLocalFrame()} 返回
            /// true, 就要调用此方法来得到已解码的视频数据. 这些视频数据将用于更新视频帧.
            /// 
            /// @return   若该方法返回空, 表面当前没有可用的视频流; 若不为空, 则返回视频数据
            /// </summary>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern System.IntPtr getLocalTextureData();

            /// <summary>
            /// { @link #getVideoFrameToGfx()} 的对应的函数, 在更新完106UI之后, 应该调用此函数, 以便回收已经使用完的视频帧,
            /// C++底层重复使用这些数据帧, 节省内存资源.
            /// </summary>
			[DllImport("__Internal")]
            public static extern int c_recycleLocalByteArr();


            /// <summary>
            /// Unity环境中获取本地视频宽度,
            /// 使用这个数据更新用于显示视频画面的UI控件.
            /// </summary>
			[DllImport("__Internal")]
            public static extern int getLocalWidth();


            /// <summary>
            /// Unity环境中获取本地视频高度,
            /// 使用这个数据更新用于显示视频画面的UI控件.
            /// </summary>
			[DllImport("__Internal")]
            public static extern int getLocalHeight();


            /// <summary>
            /// 该函数让SDK开始获取视频流, 并对其开始处理, 然后显示在用户提供的UI中.
            /// 该方法将被Unity C# 调用
            /// </summary>
			[DllImport("__Internal")]
            public static extern void startPreview();

            /// <summary>
            /// 该函数让SDK停止获取视频流.
            /// 该方法将被Unity C# 调用
            /// </summary>
			[DllImport("__Internal")]
            public static extern void stopPreview();


            /// <summary>
            /// 是否关闭本地采集音频，发送给远端
            /// </summary>
            /// <param name="mute"></param>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern int muteLocalAudioStream(bool mute);


            /// <summary>
            /// 开始拉对方的声音流
            /// </summary>
            /// <param name="uid"></param>
            /// <param name="sn"></param>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern int startPullAudioStream(string uid, string sn);


            /// <summary>
            /// 停止拉对方的声音流
            /// </summary>
            /// <param name="uid"></param>
            /// <param name="sn"></param>
            /// <returns></returns>
			[DllImport("__Internal")]
            public static extern int stopPullAudioStream(string uid, string sn);

			[System.Runtime.InteropServices.DllImport("__Internal")]
			public static extern void openFaceuWithID(string faceuID);

			[System.Runtime.InteropServices.DllImport("__Internal")]
			public static extern void openFaceuWithIDAndPath(string faceuID, string path);

			[System.Runtime.InteropServices.DllImport("__Internal")]
			public static extern void stopFaceu();

			[System.Runtime.InteropServices.DllImport("__Internal")]
			public static extern void openBeauty(bool open);

			[System.Runtime.InteropServices.DllImport("__Internal")]
			public static extern bool deviceIsSupportBeauty();

			[System.Runtime.InteropServices.DllImport("__Internal")]
			public static extern bool deviceIsSupportFaceu();
        };

    }

}

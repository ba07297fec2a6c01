using System;


namespace Game.Platform
{
    public static class VideoCfg
    {
        /// <summary>
        /// 默认录制 摄像头宽
        /// </summary>
        public const Int32 defaultWidth = 360;
        /// <summary>
        /// 默认录制 摄像头高
        /// </summary>
        public const Int32 defaultHeight = 640;

        /// <summary>
        /// 默认观看本地 摄像头宽
        /// </summary>
        public const Int32 defaultLocalWidth = 640;
        /// <summary>
        /// 默认观看 本地摄像头高
        /// </summary>
        public const Int32 defaultLocalHeight = 640;


        public const Int32 defualtError = -1000111;

    }
}

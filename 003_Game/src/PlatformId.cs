namespace Game
{
    /// <summary>
    /// 只能在下面添加
    /// </summary>
    public enum PlatformId
    {
        /// <summary>
        /// demo平台
        /// </summary>
        DE = 0,

        /// <summary>
        /// 奇虎平台
        /// </summary>
        Welnodor = 1,

        /// <summary>
        /// 虎娇平台
        /// </summary>
        Hujiao = 2,

        /// <summary>
        /// 微信平台
        /// </summary>
        WeChat = 3,
    }
}

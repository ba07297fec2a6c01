namespace Game
{
    /// <summary>
    /// 只能在下面添加
    /// </summary>
    public enum GameModeType
    {
        /// <summary>
        /// 视频模式
        /// </summary>
        GameMode_Video = 1,

        /// <summary>
        /// 语音模式
        /// </summary>
        GameMode_Audio = 2,
    }
}

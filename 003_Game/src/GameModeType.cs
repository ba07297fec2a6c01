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

namespace player
{
    /// <summary>
    /// A player's game_mode under the video code's name: PM_doodle is the video mode.
    /// </summary>
    public enum PlyMode
    {
        PM_doodle = Game.GameModeType.GameMode_Video,
    }
}

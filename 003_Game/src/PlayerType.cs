namespace Game
{
    /// <summary>
    /// 只能在下面添加
    /// </summary>
    public enum PlayerType
    {
        /// <summary>
        /// 平民
        /// </summary>
        Farmer = 1,

        /// <summary>
        /// 狼人
        /// </summary>
        Wolf = 2,

        /// <summary>
        /// 预言家
        /// </summary>
        Seer = 3,

        /// <summary>
        /// 女巫
        /// </summary>
        Witch = 4,

        /// <summary>
        /// 猎人
        /// </summary>
        Hunter = 5,

        /// <summary>
        /// 守卫
        /// </summary>
        Guard = 6,

    }
}

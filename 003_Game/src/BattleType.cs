namespace Game
{
    /// <summary>
    /// 只能在下面添加
    /// </summary>
    public enum BattleType
    {
        /// <summary>
        /// 屠边
        /// </summary>
        GodOrFarmer = 1,

        /// <summary>
        /// 炸城
        /// </summary>
        KillAll = 2,
    }
}

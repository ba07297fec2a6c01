namespace Game
{
    /// <summary>
    /// Starts at 1, so a default of 0 is no race.
    /// </summary>
    public enum PlayerRace
    {
        /// <summary>
        /// 平民
        /// </summary>
        Farm = 1,

        /// <summary>
        /// 狼人
        /// </summary>
        Wolf = 2,

        /// <summary>
        /// 神
        /// </summary>
        God = 3,
    }
}

namespace Game
{
    /// <summary>
    /// Starts at 1, so a zero or default value is not a valid gift action.
    /// </summary>
    public enum GiveGiftType
    { 
        /// <summary>
        /// 赠送
        /// </summary>
        Give = 1,

        /// <summary>
        /// 赠送回赠
        /// </summary>
        GetBackGive = 2,

    }
}

namespace Game
{
    /// <summary>
    /// None is 0, so a default value means no request on either side; later states rely on their
    /// position for their value.
    /// </summary>
    public enum FriendApplyState
    { 
        /// <summary>
        /// 没申请好友
        /// </summary>
        None,

        /// <summary>
        /// 自己申请好友
        /// </summary>
        SelfApply,

        /// <summary>
        /// 对方申请好友
        /// </summary>
        OtherApply,

        /// <summary>
        /// 已是好友
        /// </summary>
        IsFriend,

    }
}

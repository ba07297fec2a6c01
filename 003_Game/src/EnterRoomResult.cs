namespace Game
{
    public enum EnterRoomResult
    {
        /// <summary>
        /// None is 0, the default of an unset result, so a result that was never assigned reads as
        /// None rather than as a failure or Succeed.
        /// </summary>
        None,
        /// <summary>
        /// 未找到房间
        /// </summary>
        NotFindTeam,
        /// <summary>
        /// 口令错误
        /// </summary>
        PassError,
        /// <summary>
        /// 已经开始
        /// </summary>
        HasStart,
        /// <summary>
        /// 房间已人满
        /// </summary>
        HasFull,
        /// <summary>
        /// 成功
        /// </summary>
        Succeed,
        /// <summary>
        /// Refused with the client's ChooseHero tip
        /// </summary>
        ChooseHero,
        /// <summary>
        /// Refused with the client's leave-time tip
        /// </summary>
        LeaveTime,
    }
}

namespace Game
{
    /// <summary>
    /// PlatformIdNotFind is 0, so a default result reads as a failure, not Succeed; values follow
    /// position.
    /// </summary>
    public enum VerifyError
    {
        /// <summary>
        /// 未找到平台
        /// </summary>
        PlatformIdNotFind,

        PlatformIdServerNotFind,
        /// <summary>
        /// 账号为空
        /// </summary>
        AccountIsNull,

        Exit,

        // 验证平台账户数据失败
        CheckFail,
        AreaIdIsNull,
        PlayIsNull,
        /// <summary>
        /// 重连
        /// </summary>
        ReLogin,
        /// <summary>
        /// 非首次登陆
        /// </summary>
        NotFirstLogin,

        /// <summary>
        /// 登陆成功
        /// </summary>
        Succeed,
        OutDue,
        NoPackage,
        VersionError,
    }
}

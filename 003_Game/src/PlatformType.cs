namespace Game
{
    /// <summary>
    /// Numbered differently from PlatformId, where Welnodor is 1 and WeChat is 3; the two enums cannot
    /// be cast into each other by value.
    /// </summary>
    public enum PlatformType
    {
        DE = 0,
        XiaoMi = 1,
        WelnoDor = 2,
        DrabeVia = 3,
        WeiXin = 4,
    }
}

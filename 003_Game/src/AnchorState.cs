namespace Game
{
    /// <summary>
    /// A streamer's AnchorInfo.state. Values follow position: the row shows client string 32002
    /// plus the value, and only Confirming lets a player enter the streamer's room.
    /// </summary>
    public enum eAnchorState
    {
        Confirming,
        Signing,
        Live,
        Free,
    }
}

namespace Game
{
    /// <summary>
    /// Starts at 1, so a default of 0 belongs to no team.
    /// </summary>
    public enum PlayerGroup
    {
        GoodMan = 1, // 好人

        Wolf = 2, // 狼 
    }
}

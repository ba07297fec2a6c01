namespace Game
{
    /// <summary>
    /// Starts at 1, so a default of 0 matches no state.
    /// </summary>
    public enum PlayerBattleState
    {
        Game_State = 1,     // 游戏中
        Offline_State = 2, //离线
        Leave_State = 3, // 离开
    }
}

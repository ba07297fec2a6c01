namespace Game
{
    /// <summary>
    /// 只能在下面添加
    /// </summary>
    public enum RankingType
    {
        /// <summary>
        /// 总胜场排行榜
        /// </summary>
        Ranking_All_Win,

        /// <summary>
        /// 周胜场排行榜
        /// </summary>
        Ranking_Week_Win,

        /// <summary>
        /// 周平民胜场排行榜
        /// </summary>
        Ranking_Week_Farmer_Win,

        /// <summary>
        /// 周神胜场排行榜
        /// </summary>
        Ranking_Week_God_Win,

        /// <summary>
        /// 周狼人胜场排行榜
        /// </summary>
        Ranking_Week_Wolf_Win,

        /// <summary>
        /// The rankings screen's second tab (RankingsUI)
        /// </summary>
        NumberRanking,

        /// <summary>
        /// RankingType_Count must stay last; it equals the number of ranking types, 6, because the
        /// first member is 0.
        /// </summary>
        RankingType_Count,
    }
}

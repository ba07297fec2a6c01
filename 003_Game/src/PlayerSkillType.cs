namespace Game
{
    /// <summary>
    /// Vote is 0, so an unset skill reads as Vote; the other values are fixed by explicit numbers.
    /// </summary>
    public enum PlayerSkillType
    {
        Vote = 0, // DE

        Kill = 1, // 狼人

        Seer = 2, // 预言家 

        Save = 3, // 女巫 解药

        Drug = 4, // 女巫 毒药

        DeadKill = 5, // 猎人，带死

        Defene = 6, // 守卫，守护

        PoliceVote = 7, // 警长投票

        Badge = 8, // 警徽， 该玩家的票数无效

        
    }
}

namespace Game
{
    /// <summary>
    /// Stage_Null is -1, which puts Stage_Char_Random at 0 and numbers every later stage by its
    /// position; reordering or inserting stages changes the value of every stage after it.
    /// </summary>
    public enum LangRenSha_Stage
    {
        Stage_Null = -1,

        /// <summary>
        /// 游戏开始，随机身份
        /// </summary>
        Stage_Char_Random,

        /// <summary>
        /// 天亮了，死亡玩家遗言
        /// </summary>
        Stage_Day_To_Night, 

        /// <summary>
        /// 天黑，夜晚技能 狼人 女巫 预言家
        /// </summary>
        Stage_Night_Before,

        /// <summary>
        /// 夜晚技能 狼人 女巫 预言家 守卫
        /// </summary>
        Stage_Night_After,

        /// <summary>
        /// 天亮了，一天系统处理
        /// </summary>
        Stage_Night_To_Day,

        /// <summary>
        /// 警长竞选报名
        /// </summary>
        Stage_Police_Apply,

        /// <summary>
        /// 警长PK竞选者
        /// </summary>
        Stage_Police_PK,

        /// <summary>
        /// 警长选举投票
        /// </summary>
        Stage_Police_Vote,

        /// <summary>
        /// 警长竞选玩家发言
        /// </summary>
        Stage_Police_Player,

        /// <summary>
        /// 警长选举  夜晚审判结果
        /// </summary>
        Stage_Kill_Result,

        /// <summary>
        /// 等待被审判玩家发表遗言
        /// </summary>
        Stage_Dead_Talk,

        /// <summary>
        /// 等待被审判玩家发表死亡技能
        /// </summary>
        Stage_Dead_Skill,

        /// <summary>
        /// 发言顺序 
        /// </summary>
        Stage_Talk_Order,

        /// <summary>
        /// 等待玩家发言
        /// </summary>
        Stage_Player_Talk,

        /// <summary>
        /// 警长选举  玩家投票放逐阶段
        /// </summary>
        Stage_Player_Vote,

        /// <summary>
        /// 警长选举  放逐投票结果
        /// </summary>
        Stage_Vote_Result,

        /// <summary>
        /// 警长选举  放逐自审
        /// </summary>
        Stage_Vote_Out,

        /// <summary>
        /// 玩家自审
        /// </summary>
        Stage_Kill_Self,

        /// <summary>
        /// 玩家竞选警长，移交警徽
        /// </summary>
        Stage_Police_Change,

        /// <summary>
        /// 平票竞选结果
        /// </summary>
        Stage_Police_Vote_Result,

        /// <summary>
        /// 游戏结束
        /// </summary>
        Stage_Battle_End,

        /// <summary>
        /// 发表遗言
        /// </summary>
        Stage_End_Talk,

        /// <summary>
        /// 游戏结束准备
        /// </summary>
        Stage_Begin_Ready,

        /// <summary>
        /// Stage_Exit follows Stage_Begin_Ready; stages added before it shift its value.
        /// </summary>
        Stage_Exit,

        /// <summary>
        /// 自爆之后
        /// </summary>
        Stage_Kill_Self_Middle,
    }
}

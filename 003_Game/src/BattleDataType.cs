namespace Game
{
    /// <summary>
    /// 只能在下面添加
    /// </summary>
    public enum BattleDataType
    {
        /// <summary>
        /// 参与游戏 总次数
        /// </summary>
        Join_Game_All_Times,

        /// <summary>
        /// 参与游戏 胜利次数
        /// </summary>
        Join_Game_Win_Times,

        /// <summary>
        /// 参与游戏 失败次数
        /// </summary>
        Join_Game_Lose_Times,

        /// <summary>
        /// 参与游戏 胜利比率
        /// </summary>
        Join_Game_Win_Rate,

        /// <summary>
        /// 参与9人局 场次
        /// </summary>
        Join_9_Game_Times,

        /// <summary>
        /// 参与9人局 胜率
        /// </summary>
        Join_9_Game_Rate,

        /// <summary>
        /// 参与12人局 场次
        /// </summary>
        Join_12_Game_Times,

        /// <summary>
        /// 参与12人局 胜率
        /// </summary>
        Join_12_Game_Rate,

        /// <summary>
        /// 好人 胜场
        /// </summary>
        GoodMan_Game_Win_Times,

        /// <summary>
        /// 好人 胜率
        /// </summary>
        GoodMan_Game_Win_Rate,

        /// <summary>
        /// 狼人 胜场
        /// </summary>
        Wolf_Game_Win_Times,

        /// <summary>
        /// 狼人 胜率
        /// </summary>
        Wolf_Game_Win_Rate,

        /// <summary>
        /// 连胜
        /// </summary>
        Continuous_Win,

        /// <summary>
        /// 最大连胜 
        /// </summary>
        Continuous_Max_Win,

        /// <summary>
        /// 带队 场次
        /// </summary>
        Inform_All_Times,





        /// <summary>
        /// 平民 胜场
        /// </summary>
        Farmer_Win_Times,

        /// <summary>
        /// 平民 游戏场次
        /// </summary>
        Farmer_Game_Times,

        /// <summary>
        /// 平民 胜率
        /// </summary>
        Farmer_Win_Rate,

        /// <summary>
        /// 平民 活到最后一轮 场次
        /// </summary>
        Farmer_Last_One_Live,

        /// <summary>
        /// 平民 投票 场次
        /// </summary>
        Farmer_Vote_All_Times,

        /// <summary>
        /// 平民 投中狼人 场次
        /// </summary>
        Farmer_Vote_Wolf,

        /// <summary>
        /// 平民 投狼率 
        /// </summary>
        Farmer_Vote_Wolf_Rate,

        /// <summary>
        /// 平民 警长投票 场次
        /// </summary>
        Farmer_Vote_Police_All_Times,

        /// <summary>
        /// 平民 投警长 场次
        /// </summary>
        Farmer_Vote_Police,

        /// <summary>
        /// 平民 投警长率
        /// </summary>
        Farmer_Vote_Police_Rate,




        /// <summary>
        /// 狼人 刀到神 场次
        /// </summary>
        Wolf_First_Kill_God,

        /// <summary>
        /// 狼人 当警长 场次
        /// </summary>
        Wolf_Get_Police,

        /// <summary>
        /// 狼人 悍跳奶 场次
        /// </summary>
        Wolf_Get_Save,

        /// <summary>
        /// 狼人 活到最后一轮 场次
        /// </summary>
        Wolf_Last_One_Live,

        /// <summary>
        /// 狼人 胜场
        /// </summary>
        Wolf_Win_Times,

        /// <summary>
        /// 狼人 场次
        /// </summary>
        Wolf_Game_Times,

        /// <summary>
        /// 狼人 胜率
        /// </summary>
        Wolf_Win_Rate,




        /// <summary>
        /// 预言家 胜场
        /// </summary>
        Seer_Win_Times,

        /// <summary>
        /// 预言家 场次
        /// </summary>
        Seer_Game_Times,

        /// <summary>
        /// 预言家 胜率
        /// </summary>
        Seer_Win_Rate,

        /// <summary>
        /// 预言家 当警长 场次
        /// </summary>
        Seer_Get_Police,

        /// <summary>
        /// 预言家 当警长率
        /// </summary>
        Seer_Get_Police_Rate,

        /// <summary>
        /// 预言家 查验到狼 场次
        /// </summary>
        Seer_Check_Wolf,

        /// <summary>
        /// 预言家 查验 场次 
        /// </summary>
        Seer_Check_All,

        /// <summary>
        /// 预言家 歪验率 
        /// </summary>
        Seer_Check_Wolf_Rate,

        /// <summary>
        /// 预言家 连续3天 查出狼人 场次
        /// </summary>
        Seer_Continuous_Check_Wolf,

        /// <summary>
        /// 预言家 活到最后一轮 场次
        /// </summary>
        Seer_Last_Live,



        /// <summary>
        /// 女巫 胜场
        /// </summary>
        Witch_Win_Times,

        /// <summary>
        /// 女巫 场次
        /// </summary>
        Witch_Game_Times,

        /// <summary>
        /// 女巫 胜率
        /// </summary>
        Witch_Win_Rate,

        /// <summary>
        /// 女巫 毒中狼人 场次
        /// </summary>
        Witch_Drug_Wolf,

        /// <summary>
        /// 女巫 毒药 场次
        /// </summary>
        Witch_Drug_All,

        /// <summary>
        /// 女巫 毒狼率
        /// </summary>
        Witch_Drug_Wolf_Rate,

        /// <summary>
        /// 女巫 解毒救到神 场次
        /// </summary>
        Witch_Save_God,

        /// <summary>
        /// 女巫 解毒 场次
        /// </summary>
        Witch_Save_All,

        /// <summary>
        /// 女巫 解救神率 
        /// </summary>
        Witch_Save_God_Rate,

        /// <summary>
        /// 女巫 活到最后一轮 场次
        /// </summary>
        Witch_Last_Live,




        /// <summary>
        /// 猎人 胜场
        /// </summary>
        Hunter_Win_Times,

        /// <summary>
        /// 猎人 场次
        /// </summary>
        Hunter_Game_Times,

        /// <summary>
        /// 猎人 胜率 
        /// </summary>
        Hunter_Win_Rate,

        /// <summary>
        /// 猎人 带走狼人 场次
        /// </summary>
        Hunter_Kill_Wolf,

        /// <summary>
        /// 猎人 带走 场次
        /// </summary>
        Hunter_Kill_All,

        /// <summary>
        /// 猎人 带狼率
        /// </summary>
        Hunter_Kill_Wolf_Rate,

        /// <summary>
        /// 猎人 带走好人 场次
        /// </summary>
        Hunter_Kill_God,

        /// <summary>
        /// 猎人 带走好人率
        /// </summary>
        Hunter_Kill_God_Rate,





        /// <summary>
        /// 守卫 胜场
        /// </summary>
        Gruad_Win_Times,

        /// <summary>
        /// 守卫 场次
        /// </summary>
        Gruad_Game_Times,

        /// <summary>
        /// 守卫 胜率
        /// </summary>
        Gruad_Win_Rate,

        /// <summary>
        /// 守卫 守护成功 场次
        /// </summary>
        Gruad_Defene_Save,

        /// <summary>
        /// 守卫 守护 场次
        /// </summary>
        Gruad_Defene_All,

        /// <summary>
        /// 守卫 守护率
        /// </summary>
        Gruad_Defene_Save_Rate,

        /// <summary>
        /// 守卫 连续3天成功 场次
        /// </summary>
        Gruad_Continuous_Defene_Save,

        /// <summary>
        /// 守卫 守护成功 第一个
        /// </summary>
        Gruad_First_Defene_Save,






        /// <summary>
        /// Win_9_Game_Times and Win_12_Game_Times sit after the per-role keys, so their numeric
        /// values come after every earlier member; inserting keys above them would shift these
        /// values too.
        /// </summary>
        Win_9_Game_Times,

        Win_12_Game_Times,

        /// <summary>
        /// The keys the battle data screen (DatasRankingUI) shows: a count each, or for the rate
        /// keys a count over another count. None has a key of the same meaning above.
        /// </summary>
        ShouFaSuDuPaiZhongLv, ShouFaSuDu, ShouFaCiShu, JiaBanHouSuDu,
        JiaBanHouSuDuZhi, JiaBanZheKou, JiaBanHouDianLiang, JiaBanHouDianLiangZhi,
        JiaBanDianLiangZheKou, WrDamaPaiZhongLv, WrDamaZhong, WrPaiZhongCiShu,
        WrDama, CaiJiJin, SouJiSuDu, SouJiCiShu,
        QiShuQuanFu, QiShuQuanFuPai, QiShuFaQi, JkPaiZhongQuanRate,
        JkJiXuanZhongPaiJiSu, JkJiXuanCiShu, JkJiXuanDama, RkQuanFuRate,
        RkQuanFuTuiJin, RkQuanFuFaQi, SdJiaGongRate, SdJiaGong,
        SdKeJiaGongCiShu, QyGouMaiRate, QyGouMaiChengGong, QyGouMaiCiShu,
        NkRate, NkNaZhong, NkNaCiShu, JcJiJiaGongRate,
        JcJiJiaGong, JcJiJia, ByFaSaoRate, ByFaSao,
        ByFaSaoChengGong, ZhuaJiChengGongRate, KzKouZhuaChengGongcishu, KzkouZHuaCishu,
        XiaWuYinMiaoRate, KzQianLiangYinmiao, KzJingjiYinmiao, DamaChengGongRate,
        DamaChenggong, Damacishu, DamaZhongChengRate, DamaZhongCheng,
        ExtraRate1, ExtraRate1Success, ExtraRate1Count, ExtraRate2,
        ExtraRate2Success, ExtraRate2Count,



        /// <summary>
        /// BattleDataType_Count must stay last: it equals the number of keys before it (a
        /// zero-based count), so adding a key anywhere above raises it by one and arrays sized by
        /// it grow with it.
        /// </summary>
        BattleDataType_Count,

    }
}

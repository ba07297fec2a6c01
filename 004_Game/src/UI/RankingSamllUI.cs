/*
 * Shows a leaderboard for one battle data type, passed in as a boxed int. It sends two independent
 * requests: one for the ranked list, which becomes RankingsSmallItem rows under content, and one
 * for the local player's own entry, shown in my_ranking. The two replies can arrive in either
 * order.
 */
using Game.Data;
using System.Collections.Generic;
using UnityEngine;

namespace Game.UI
{
    public class RankingSamllUI : View
    {
        List<PlayerRankData> mRankingDatas;
        public Transform content;
        public RankingsSmallItem my_ranking;
        protected override void CreateImp(object val)
        {
            // Unboxing requires val to be a boxed int, and anything else throws here.
            int type = (int)val;
            Player.Me.SendR("AskBattleDataRinking", type).OnResult = (obj) =>
            {
                mRankingDatas = obj as List<PlayerRankData>;
                // A reply of the wrong type leaves the list unfilled.
                if (mRankingDatas == null)
                    return;

                ShowDate();
            };
            Player.Me.SendR("GetPlayerRankData", type).OnResult = (obj) =>
            {
                PlayerRankData res = obj as PlayerRankData;
                if (res == null)
                    return;

                my_ranking.SetData(res);
            };
        }

        void ShowDate()
        {
            // Each entry gets a new row. Rows whose prefab fails to load or lacks the component
            // are skipped.
            foreach (var item in mRankingDatas)
            {
                GameObject go = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/Main/RankingsSmallItem", content);
                if (go == null)
                    continue;
                RankingsSmallItem RankingItem = go.GetComponent<RankingsSmallItem>();
                if (RankingItem == null)
                    continue;
                RankingItem.SetData(item);
            }
        }

        public void OnBtnClick()
        {
        }
    }
}

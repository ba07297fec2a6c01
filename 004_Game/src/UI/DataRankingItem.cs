/*
 * Represents one row on the battle data screen: a formatted label, a value string, and a ranking
 * marker that shows only for table rows flagged with ranking 1. Clicking the row opens
 * RankingSamllUI for that row's id.
 */
using Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class DataRankingItem : UIItemWidget
    {
        public Text Name;
        public Text Data;
        public GameObject Ranking;
        /// <summary>
        /// Holds the table row id saved by SetData. Before SetData runs, OnClick sends -1.
        /// </summary>
        int type = -1;
        public void SetData(BattleData_TableItem res, string data)
        {
            type = res.id;
            // The label text is built from the row's textid with the value string as its argument.
            Name.text = Singleton<ClientString>.singleton.GetClientString(res.textid, data);
            Data.text = data;
            if (res.ranking == 1)
            {
                Ranking.SetActive(true);
            }
            else
            {
                Ranking.SetActive(false);
            }
        }
        public void OnClick()
        {
            Singleton<UIMgr>.singleton.Open("RankingSamllUI", type);
        }
    }
}

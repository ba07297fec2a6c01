/*
 * Fills one row of the battle data leaderboard with name, rank and score. A rank of 0 or below
 * shows a fixed client string instead of a number.
 */
using Game.Data;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class RankingsSmallItem : UIItemWidget
    {
        public Text Name;
        public Text Ranking;
 
        public Text Score;

        public void SetData(PlayerRankData data)
        {
            Name.text = data.name;
            if (data.ranking <= 0)
            {
                Ranking.text = Singleton<ClientString>.singleton.GetClientString(30038);
            }
            else
            {
                Ranking.text = data.ranking.ToString();
            }
            Score.text = data.score.ToString();
        }
        public void OnClick()
        {
        }
    }
}

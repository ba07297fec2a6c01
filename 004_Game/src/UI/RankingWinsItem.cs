/*
 * Represents one row of the wins leaderboard: name, rank or a placeholder string, level, formatted
 * wins and win rate, and a medal image for the top three. Clicking the row asks the world server
 * for that player's chat info by guid.
 */
using Game.Data;
using UnityEngine;
using UnityEngine.UI;
namespace Game.UI
{
    public class RankingWinsItem : UIItemWidget
    {
        public Text Name;
        public Text Ranking;
        public Text Wins;
        public Text Rate;
        public Text Level;
        public RawImage Icon;
        PlayerRanking rank_data;
        public void SetData(PlayerRanking data)
        {
            rank_data = data;
            Name.text = data.name;
            // A rank of 0 or below shows client string 30038 instead of a number.
            if (data.ranking <= 0)
            {
                Ranking.text = Singleton<ClientString>.singleton.GetClientString(30038);
            }
            else
            {
                Ranking.text = data.ranking.ToString();
            }
            Level.text = data.level.ToString();
            Wins.text = Singleton<ClientString>.singleton.GetClientString(30036, data.wins);
            // The rate always shows one decimal, unlike the other screens, which drop whole-number
            // decimals.
            Rate.text = Singleton<ClientString>.singleton.GetClientString(30035, data.rate.ToString("f1") + "%");
            if (data.ranking == 1)
            {
                resources.LoadImage(Icon, "Image/NormalIcon/uiimg_icon_ranking_1");
            }
            else if (data.ranking == 2)
            {
                resources.LoadImage(Icon, "Image/NormalIcon/uiimg_icon_ranking_2");
            }
            else if (data.ranking == 3)
            {
                resources.LoadImage(Icon, "Image/NormalIcon/uiimg_icon_ranking_3");
            }
            else
            {
                // Ranks outside 1 to 3 hide the icon object instead of loading an image.
                Icon.gameObject.SetActive(false);
            }
        }

        public void OnClick()
        {
            // The click does nothing until SetData has stored a row.
            if (rank_data == null)
                return;
            Player.Me.SendToWorld("GetChatPlayerInfo", rank_data.guid);
        }
    }
}

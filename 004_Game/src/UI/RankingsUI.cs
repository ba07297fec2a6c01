/*
 * Switches between leaderboard tabs and fills the list. OnBtnListClick marks the big tab and maps
 * BtnType to a RankingType, and OnSmallBtnClick requests that ranking and marks the small button.
 * GetRankingData sends two requests whose replies fill the list and my_ranking separately. Big
 * tabs without a mapping clear the list and show no_ranking.
 */
using Game.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game.UI
{
    public class RankingsUI : View
    {
        List<PlayerRanking> mRankingDatas;
        int mRequestSeq;
        public Transform content;
        public List<GameObject> btn_list = new List<GameObject>();
        public List<SelectImage> big_btn_list = new List<SelectImage>();
        public List<SelectImage> small_btn_list = new List<SelectImage>();
        public RankingWinsItem my_ranking;
        public GameObject no_ranking;
        public ScrollRect scroll;
        protected override void CreateImp(object val)
        {
            // The first big tab is opened on creation, so data is requested right away.
            OnBtnListClick(0);
        }

        void GetRankingData(RankingType type)
        {
            int seq = ++mRequestSeq;
            Player.Me.SendR("AskRinking", (int)type).OnResult = (obj) =>
            {
                if (seq != mRequestSeq)
                    return;
                mRankingDatas = obj as List<PlayerRanking>;
                if (mRankingDatas == null)
                    return;

                ShowRanking();
            };
            // This reply updates my_ranking without depending on the list reply.
            Player.Me.SendR("GetPlayerRanking", type).OnResult = (obj) =>
            {
                if (seq != mRequestSeq)
                    return;
                PlayerRanking res = obj as PlayerRanking;
                if (res == null)
                    return;

                my_ranking.SetData(res);
            };
        }
        /// <summary>
        /// Only RankingWinsItem children are deleted. The scroll reset runs once per deleted row,
        /// so an empty list leaves the scroll where it was.
        /// </summary>
        void ClearContent()
        {
            RankingWinsItem[] RankingItem = content.GetComponentsInChildren<RankingWinsItem>();
            for (int i = 0; i < RankingItem.Length; i++)
            {
                ResourceMgr.singleton.DeleteInstance(RankingItem[i].gameObject);
                scroll.verticalNormalizedPosition = 1;
            }
        }

        void ShowRanking()
        {
            // Old rows are removed before the new list is added, so switching tabs does not mix
            // rankings.
            ClearContent();

            foreach (var item in mRankingDatas)
            {
                GameObject go = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/Main/RankingsItem", content);
                if (go == null)
                    continue;
                RankingWinsItem RankingItem = go.GetComponent<RankingWinsItem>();
                if (RankingItem == null)
                    continue;
                RankingItem.SetData(item);
            }
        }
        
        public void OnBtnListClick(int type)
        {
            // The loop stops at the shorter of the two lists, so a mismatch in counts does not
            // throw.
            for (int i = 0; i < big_btn_list.Count && i < btn_list.Count; i++)
            {
                if (i == type)
                {
                    big_btn_list[i].SetSelect(true);
                    btn_list[i].SetActive(true);
                }
                else
                {
                    big_btn_list[i].SetSelect(false);
                    btn_list[i].SetActive(false);
                }
            }

            // Hidden first, so a tab with data never keeps the placeholder from an earlier empty
            // tab.
            no_ranking.SetActive(false);
            switch ((BtnType)type)
            {
                case BtnType.BattleWinRanking:
                    OnSmallBtnClick((int)RankingType.Ranking_All_Win);
                    break;
                case BtnType.NumberRanking:
                    OnSmallBtnClick((int)RankingType.NumberRanking);
                    break;
                default:
                    mRequestSeq++;
                    ClearContent();
                    no_ranking.SetActive(true);
                    break;
            }
        }
        public void OnSmallBtnClick(int type)
        {
            GetRankingData((RankingType)type);
            // Small buttons are matched by a 0-based index equal to the RankingType value.
            for (int i = 0; i < small_btn_list.Count; i++)
            {
                if (i == type)
                {
                    small_btn_list[i].SetSelect(true);
                }
                else
                {
                    small_btn_list[i].SetSelect(false);
                }
            }

        }
    }
}

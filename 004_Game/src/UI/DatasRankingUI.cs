/*
 * Requests the player's battle data as a dictionary from data type to integer and lists
 * table-defined rows of it under content. ShowDate rebuilds the list for one group of BattleData
 * table rows: group -1 for the all tab, or the id of a small tab. GetBattleData turns each row id
 * into display text, either a raw count or a percentage built by GetBattleRate from two other
 * counts. Tab handlers rebuild the list and then update which big and small buttons look selected.
 */
using System.Collections.Generic;
using UnityEngine;
using Game.Data;
using Game.UI;
using UnityEngine.UI;

namespace Game.UI
{
    public class DatasRankingUI : View
    {
        public Transform content;
        public List<GameObject> btn_list = new List<GameObject>();
        public List<SelectImage> big_btn_list = new List<SelectImage>();
        public List<GameObject> small_btn_list = new List<GameObject>();
        public List<Image> small_btn_image_list = new List<Image>();
        public ScrollRect scroll;
        /// <summary>
        /// This stays null until GetBattleDatas answers. A non-dictionary reply leaves it null and
        /// nothing is shown.
        /// </summary>
        Dictionary<int, int> mBattleDatas;
        protected override void CreateImp(object val)
        {
            Player.Me.SendR("GetBattleDatas").OnResult = (obj) =>
            {
                mBattleDatas = obj as Dictionary<int, int>;
                if (mBattleDatas == null)
                    return;
                // The initial view is the all tab.
                OnAllBtnClick();
            };
        }

        /// <summary>
        /// Existing rows are deleted and the scroll is reset to the top before rebuilding. An
        /// unknown group leaves the list empty.
        /// </summary>
        void ShowDate(int player_id)
        {
            DataRankingItem[] DatasItem = content.GetComponentsInChildren<DataRankingItem>();
            for (int i = 0; i < DatasItem.Length; i++)
            {
                ResourceMgr.singleton.DeleteInstance(DatasItem[i].gameObject);
                scroll.verticalNormalizedPosition = 1;
            }

            Dictionary<int, BattleData_TableItem> table;
            if (!TableMgr.singleton._BattleData_Table.data_dic.TryGetValue(player_id, out table))
            {
                return;
            }

            // Keys are visited in ascending order from 1 to the number of rows in the group, so
            // rows appear in id order. Missing ids in that range are skipped.
            for (int i = 1; i <= table.Count; i++)
            {
                BattleData_TableItem item;
                if (!table.TryGetValue(i, out item))
                {
                    continue;
                }

                GameObject go = ResourceMgr.singleton.AddGameInstanceAsSubObject("UI/Main/DataRankingItem", content);
                if (go == null)
                    continue;
                DataRankingItem DataItem = go.GetComponent<DataRankingItem>();
                if (DataItem == null)
                    continue;
                DataItem.SetData(item, GetBattleData(item.id));
            }
        }
        /// <summary>
        /// Rate rows map to a pair of stored counts, numerator first and denominator second. Any
        /// other id shows its stored count as plain text, or "0" if it has no entry.
        /// </summary>
        string GetBattleData(int type)
        {
            switch ((BattleDataType)type)
            {
                case BattleDataType.ShouFaSuDuPaiZhongLv:
                    return GetBattleRate((int)BattleDataType.ShouFaSuDu,(int)BattleDataType.ShouFaCiShu);
                case BattleDataType.JiaBanHouSuDu:
                    return GetBattleRate((int)BattleDataType.JiaBanHouSuDuZhi, (int)BattleDataType.JiaBanZheKou);
                case BattleDataType.JiaBanHouDianLiang:
                    return GetBattleRate((int)BattleDataType.JiaBanHouDianLiangZhi, (int)BattleDataType.JiaBanDianLiangZheKou);
                // Here the denominator is the attempt count minus the WrDama count, and a missing
                // WrDama counts as 0. For example, 3 over 10 minus 4 gives 3/6, which shows "50%".
                // Either of the first two counts missing, or a denominator of 0, gives "0%".
                case BattleDataType.WrDamaPaiZhongLv:
                    int wrDamaZhong;
                    if (!mBattleDatas.TryGetValue((int)BattleDataType.WrDamaZhong, out wrDamaZhong))
                    {
                        return "0%";
                    }
                    int wrPaiZhongCiShu;
                    if (!mBattleDatas.TryGetValue((int)BattleDataType.WrPaiZhongCiShu, out wrPaiZhongCiShu))
                    {
                        return "0%";
                    }
                    int wrDama;
                    if (!mBattleDatas.TryGetValue((int)BattleDataType.WrDama, out wrDama))
                    {
                        wrDama = 0;
                    }
                    if (wrPaiZhongCiShu != 0 && wrPaiZhongCiShu != wrDama)
                    {
                        float rate = (((float)wrDamaZhong / (wrPaiZhongCiShu - wrDama)) * 100f);
                        if (rate - (int)rate > 0)
                        {
                            return rate.ToString("f1") + "%";
                        }
                        return ((int)rate).ToString() + "%";
                    }
                    return "0%";

                case BattleDataType.CaiJiJin:
                    return GetBattleRate((int)BattleDataType.SouJiSuDu, (int)BattleDataType.SouJiCiShu);
                case BattleDataType.QiShuQuanFu:
                    return GetBattleRate((int)BattleDataType.QiShuQuanFuPai, (int)BattleDataType.QiShuFaQi);
                // Follows the same pattern as the WrDamaPaiZhongLv case: JkJiXuanZhongPaiJiSu over
                // JkJiXuanCiShu minus JkJiXuanDama, with a missing JkJiXuanDama counting as 0.
                case BattleDataType.JkPaiZhongQuanRate:
                    int jkJiXuanZhongPaiJiSu;
                    if (!mBattleDatas.TryGetValue((int)BattleDataType.JkJiXuanZhongPaiJiSu, out jkJiXuanZhongPaiJiSu))
                    {
                        return "0%";
                    }
                    int jkJiXuanCiShu;
                    if (!mBattleDatas.TryGetValue((int)BattleDataType.JkJiXuanCiShu, out jkJiXuanCiShu))
                    {
                        return "0%";
                    }
                    int jkDama;
                    if (!mBattleDatas.TryGetValue((int)BattleDataType.JkJiXuanDama, out jkDama))
                    {
                        jkDama = 0;
                    }
                    if (jkJiXuanCiShu != 0 && jkJiXuanCiShu != jkDama)
                    {
                        float rate = (((float)jkJiXuanZhongPaiJiSu / (jkJiXuanCiShu - jkDama)) * 100f);
                        if (rate - (int)rate > 0)
                        {
                            return rate.ToString("f1") + "%";
                        }
                        return ((int)rate).ToString() + "%";
                    }
                    return "0%";
                case BattleDataType.RkQuanFuRate:
                    return GetBattleRate((int)BattleDataType.RkQuanFuTuiJin, (int)BattleDataType.RkQuanFuFaQi);
                case BattleDataType.SdJiaGongRate:
                    return GetBattleRate((int)BattleDataType.SdJiaGong, (int)BattleDataType.SdKeJiaGongCiShu);
                case BattleDataType.QyGouMaiRate:
                    return GetBattleRate((int)BattleDataType.QyGouMaiChengGong, (int)BattleDataType.QyGouMaiCiShu);
                case BattleDataType.NkRate:
                    return GetBattleRate((int)BattleDataType.NkNaZhong, (int)BattleDataType.NkNaCiShu);
                case BattleDataType.JcJiJiaGongRate:
                    return GetBattleRate((int)BattleDataType.JcJiJiaGong, (int)BattleDataType.JcJiJia);
                case BattleDataType.ByFaSaoRate:
                    return GetBattleRate((int)BattleDataType.ByFaSaoChengGong, (int)BattleDataType.ByFaSao);
                case BattleDataType.ZhuaJiChengGongRate:
                    return GetBattleRate((int)BattleDataType.KzKouZhuaChengGongcishu, (int)BattleDataType.KzkouZHuaCishu);
                case BattleDataType.XiaWuYinMiaoRate:
                    return GetBattleRate((int)BattleDataType.KzQianLiangYinmiao,(int)BattleDataType.KzJingjiYinmiao);
                case BattleDataType.DamaChengGongRate:
                    return GetBattleRate((int)BattleDataType.DamaChenggong, (int)BattleDataType.Damacishu);
                case BattleDataType.DamaZhongChengRate:
                    return GetBattleRate((int)BattleDataType.DamaZhongCheng, (int)BattleDataType.Damacishu);
                case BattleDataType.ExtraRate1:
                    return GetBattleRate((int)BattleDataType.ExtraRate1Success, (int)BattleDataType.ExtraRate1Count);
                case BattleDataType.ExtraRate2:
                    return GetBattleRate((int)BattleDataType.ExtraRate2Success, (int)BattleDataType.ExtraRate2Count);
                default:
                    int i;
                    if (mBattleDatas.TryGetValue(type, out i))
                    {
                        return i.ToString();
                    }
                    break;
            }
            return "0";
        }
        /// <summary>
        /// Gives "0%" when either count is missing or the denominator is 0. Otherwise whole
        /// percentages print without decimals and others with one. For example, 1 of 4 shows "25%"
        /// and 2 of 3 shows "66.7%".
        /// </summary>
        string GetBattleRate(int type1, int type2)
        {
            int i;
            if (!mBattleDatas.TryGetValue(type1, out i))
            {
                return "0%";
            }
            int j;
            if (!mBattleDatas.TryGetValue(type2, out j))
            {
                return "0%";
            }
            if (j != 0)
            {
                float rate = (((float)i / (float)j) * 100f);
                if (rate - (int)rate > 0)
                {
                    return rate.ToString("f1") + "%";
                }
                return ((int)rate).ToString() + "%";
            }
            return "0%";
        }
        /// <summary>
        /// Shows group -1 and selects the first big tab. The small buttons keep their previous
        /// state.
        /// </summary>
        public void OnAllBtnClick()
        {
            ShowDate(-1);
            btn_list[0].SetActive(true);
            btn_list[1].SetActive(false);

            big_btn_list[0].SetSelect(true);
            big_btn_list[1].SetSelect(false);
        }
        public void OnRoleBtnClick()
        {
            OnBtnClick((int)(BattleDataGourp.Role));
            btn_list[0].SetActive(false);
            btn_list[1].SetActive(true);
            big_btn_list[0].SetSelect(false);
            big_btn_list[1].SetSelect(true);
        }
        /// <summary>
        /// Small tabs are indexed from 0 while group ids start at 1, so type 2 lights index 1 in
        /// white and grays and hides the rest.
        /// </summary>
        public void OnBtnClick(int type)
        {
            ShowDate(type);
            for (int i = 0; i < small_btn_list.Count; i++)
            {
                if (i == type - 1)
                {
                    small_btn_image_list[i].color = Color.white;
                    small_btn_list[i].SetActive(true);
                }
                else
                {
                    small_btn_image_list[i].color = Color.gray;
                    small_btn_list[i].SetActive(false);
                }
            }
        }
    }
}

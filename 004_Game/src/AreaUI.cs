/*
 * Builds the area selection window: all server list entries are grouped by titleOrder in ascending
 * key order, then each group gets a titled section holding one AreaItem per entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Game.UI;
using Game;
using static Game.MyLog;
public class AreaUI : View
{
	[SerializeField]
	private Transform tranParent;
	const string ITEM_PATH = "UI/Login/AreaItem";
	const string ITEM_SPAC_PATH = "UI/Login/AreaItemSpac";
	public int baseHeight = 120;
	public int itemHeight = 86;
	/// <summary>
	/// Lists are created only when an entry is added, so every group has at least one entry, which
	/// the title lookup in BingList relies on.
	/// </summary>
	public SortedDictionary<int,List<ServerListSysData>> sortDic = new SortedDictionary<int,List<ServerListSysData>>();
	protected override void CreateImp(object val)
	{
		List<ServerListSysData> aa =null;
		foreach(var list in Player.Me.data.serverListData.Values)
		foreach(var one in list)
		{
			if(!sortDic.TryGetValue(one.titleOrder,out aa))
			{
				aa = new List<ServerListSysData>();
				sortDic[one.titleOrder]=aa;
			}
			aa.Add(one);
		}
		BingList();
	}
	public void OnClickClose()
	{
		Log.Invoke("kaytest onClickClose");
		Close();
	}
	void BingList()
	{
		foreach(var one in sortDic)
		{
			var go = resources.AddGameInstanceAsSubObject(ITEM_SPAC_PATH, tranParent);
			if(!go)
			{
				// A missing prefab or component logs and stops the whole build, leaving sections
				// already created in place.
				LogError.Invoke("not find resource path={0}",ITEM_SPAC_PATH);
				return;
			}
			AreaItemSpac item = go.GetComponent<AreaItemSpac>();
			if(!item)
			{
				LogError.Invoke("UI/Login/AreaItem not find Component AreaItem");
				return;
			}
			item.Init(one.Value[0].titleName);

			//rect Transform
			if(one.Value.Count>0)
			{
				// Entries sit two per row, so height is baseHeight plus itemHeight per row: 5
				// entries give 120 + 86 × 3 = 378.
				item.GetComponent<RectTransform>().sizeDelta = new Vector2(item.GetComponent<RectTransform>().sizeDelta.x,baseHeight+itemHeight*(int)(Math.Ceiling((float)one.Value.Count/2.0f)));
			}
			foreach(var two in one.Value)
			{
				// Items go under the first child of the section's Item_ScrollRect.
				var goItem = resources.AddGameInstanceAsSubObject(ITEM_PATH, item.gameObject.transform.FindChild("Item_ScrollRect").GetChild(0).gameObject.transform);
				if(!goItem)
				{
					LogError.Invoke("not find resource path={0}",ITEM_PATH);
					return;
				}
				AreaItem itemOne = goItem.GetComponent<AreaItem>();
				if(!itemOne)
				{
					LogError.Invoke("UI/Login/AreaItem not find Component AreaItem");
					return;
				}

				itemOne.Init(two);
			}
			
		}
	}
}

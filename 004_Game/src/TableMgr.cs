/*
 * Registers the client's data tables for loading through a singleton table manager. Each
 * TableLoader pairs a resource path with the table object that will receive its rows.
 * CollectClientTables appends the public tables first and then the client ones, while
 * CollectClientLoginTables appends only the value and platform tables. Localized tables take their
 * folder from zh_ch_path, which follows the current platform SDK's language path when an SDK is
 * set. The constructor publishes the instance as s_singleton, and ClearSingleton empties it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Game.Tables;

namespace Game
{
public class TableMgr : TableBaseMgr
{
    public static TableMgr s_singleton;

    ///声音表
    public _Table<SoundItem> _Sound = new _Table<SoundItem>();
    ///效果音
    public _Table<EffectItem> _Effect = new _Table<EffectItem>();
    ///局数积分表
    public _Table<Score_TableItem> _Score = new _Table<Score_TableItem>();
    public _Table<Msgbox_TableItem> _Msgbox = new _Table<Msgbox_TableItem>();
    public MobileCode_TableItem_s_Table mobileCode = new MobileCode_TableItem_s_Table();
    ///公会新手引导文字表
    public _Table<Guild_TableItem> guild_TableItem = new _Table<Guild_TableItem>(new Dictionary<int, Guild_TableItem>());

    public _Table<FightUI_TableItem> _FightUI = new _Table<FightUI_TableItem>(new Dictionary<int, FightUI_TableItem>());
    public _Table<Color_TableItem> _colorTable = new _Table<Color_TableItem>();
    public _Table<WolfTalk_TableItem> _WolfTalk_Table = new _Table<WolfTalk_TableItem>(new Dictionary<int, WolfTalk_TableItem>());	//狼人的发言词条表
    public TableMgr()
    {
        // The most recently constructed TableMgr becomes the one that singleton returns.
        s_singleton = this; ;
    }
    /// <summary>
    /// 清除单例
    /// </summary>
    public override void ClearSingleton()
    {
        base.ClearSingleton();
        // After this runs, singleton returns null until a new TableMgr is constructed.
        s_singleton = null;
    }

    public static TableMgr singleton
    {
        get { return s_singleton; }
    }

    public UITable ui = new UITable();
    /// <summary>
    /// Appends to the caller's list and returns that same list, so the public tables always come
    /// before the client tables in it.
    /// </summary>
    public IEnumerable<TableLoader> CollectClientTables(List<TableLoader> loaders)
    {
        CollectPublicTables(loaders);
        loaders.Add(new TableLoader("Table/ui", ui, false));

        loaders.Add(new TableLoader("Table/fightui", _FightUI, false));
        loaders.Add(new TableLoader("Table/color", _colorTable, false));
        loaders.Add(new TableLoader("Table/wolftalk", _WolfTalk_Table, false));
        loaders.Add(new TableLoader("Table/Sound", _Sound, false));
        // The message box and mobile code tables are read from the language folder and pass true
        // as the third argument, unlike the other client tables.
        loaders.Add(new TableLoader(zh_ch_path + "Msgbox", _Msgbox, true));
        loaders.Add(new TableLoader(zh_ch_path + "mobileCode_s", mobileCode, true));

        // The guide path joins publicPath with the language folder.
        loaders.Add(new TableLoader(publicPath + zh_ch_path + "guide_s", guild_TableItem, false));

        return loaders;
    }

    public IEnumerable<TableLoader> CollectClientLoginTables(List<TableLoader> loaders)
    {
        loaders.Add(new TableLoader("Table/value", values, false));
        loaders.Add(new TableLoader("Table/platform", platform, false));
        return loaders;
    }

    protected override string zh_ch_path   
    {
        get
        {
            // With no SDK selected, the path falls back to the fixed "Table/zh_ch/" folder.
            if (Singleton<global::Game.Platform.PlatformMgr>.singleton.curSDK != null)
            {
                return Singleton<global::Game.Platform.PlatformMgr>.singleton.curSDK.platform.language_path;
            }
            return "Table/zh_ch/";
        }

    }

}

}

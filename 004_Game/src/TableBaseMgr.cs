/*
 * The tables the client shares with the servers (the public tables) and the loading of all tables.
 * A TableLoader pairs a table with the path of its text under Resources. LoadTables reads each text
 * through FileSystemImp into its table; InitUnInitTables then runs Init on every table read since
 * its last call, once all of them are in. Language tables sit in the folder zh_ch_path names, the
 * public tables under publicPath.
 */
using System.Collections.Generic;

namespace Game
{
    public abstract class TableBaseMgr : Singleton<TableBaseMgr>
    {
        public class TableLoader
        {
            public string path;
            public _Table table;
            // True for a table read from the language folder.
            public bool isLanguage;

            public TableLoader(string path, _Table table, bool isLanguage)
            {
                this.path = path;
                this.table = table;
                this.isLanguage = isLanguage;
            }
        }

        List<_Table> mUnInitTables = new List<_Table>();

        // On the client the public tables sit at the root of Resources, like its own.
        public string publicPath = string.Empty;

        public Value_Table values = new Value_Table();
        public _Table<Platform_TableItem> platform = new _Table<Platform_TableItem>();
        public _Table<String_TableItem> _String = new _Table<String_TableItem>();
        public _Table<headIcon> _headIcon = new _Table<headIcon>();
        public _Table<Player_TableItem> _Player_Table = new _Table<Player_TableItem>();
        public _Table<Rolelevel_TableItem> _Rolelevel_Table = new _Table<Rolelevel_TableItem>();
        public _Table<Skill_TableItem> _Skill_Table = new _Table<Skill_TableItem>();
        public _Table<Process_TableItem> _Process_Table = new _Table<Process_TableItem>();
        public BattleData_Table _BattleData_Table = new BattleData_Table();
        public _Table<FaceUConfig> _FaceU_Config = new _Table<FaceUConfig>();
        public _Table<Gift_TableItem> gift_table = new _Table<Gift_TableItem>();
        public _Table<Gift_s_TableItem> gift_s_table = new _Table<Gift_s_TableItem>();
        public GiftPacks_Table giftpack_table = new GiftPacks_Table();
        public _Table<Packs_TableItem> packs_table = new _Table<Packs_TableItem>();

        // The language folder, e.g. "Table/zh_ch/".
        protected abstract string zh_ch_path { get; }

        protected void CollectPublicTables(List<TableLoader> loaders)
        {
            loaders.Add(new TableLoader(publicPath + zh_ch_path + "String", _String, true));
            loaders.Add(new TableLoader(publicPath + zh_ch_path + "gift_s", gift_s_table, true));
            loaders.Add(new TableLoader(publicPath + "Table/headIcon", _headIcon, false));
            loaders.Add(new TableLoader(publicPath + "Table/player", _Player_Table, false));
            loaders.Add(new TableLoader(publicPath + "Table/Rolelevel", _Rolelevel_Table, false));
            loaders.Add(new TableLoader(publicPath + "Table/Skill", _Skill_Table, false));
            loaders.Add(new TableLoader(publicPath + "Table/Process", _Process_Table, false));
            loaders.Add(new TableLoader(publicPath + "Table/BattleData", _BattleData_Table, false));
            loaders.Add(new TableLoader(publicPath + "Table/FaceUConfig", _FaceU_Config, false));
            loaders.Add(new TableLoader(publicPath + "Table/gift", gift_table, false));
            loaders.Add(new TableLoader(publicPath + "Table/giftpack", giftpack_table, false));
            loaders.Add(new TableLoader(publicPath + "Table/packs", packs_table, false));
        }

        // A table whose text is missing is logged and left empty.
        public void LoadTables(IEnumerable<TableLoader> loaders)
        {
            foreach (TableLoader loader in loaders)
            {
                string text = FileSystemImp.singleton.ReadText(loader.path);
                if (text == null)
                {
                    MyLog.LogError("table not find:{0}", loader.path);
                    continue;
                }
                loader.table.Load(text);
                mUnInitTables.Add(loader.table);
            }
        }

        public void InitUnInitTables(TableInitType type)
        {
            foreach (_Table table in mUnInitTables)
                table.Init(type);
            mUnInitTables.Clear();
        }
    }
}

/*
 * Stands in for the game's servers: what they hold, in memory only. The accounts the login service
 * gave a check, with their players, friends, gifts, records and battle data; the rules on names,
 * gift packs, friends and rankings; the tables shared with the client; and the server data (rooms,
 * announcements, anchors). Friend calls tunnelled from a client arrive here as
 * IWorldFriendFromServer and are answered on the players' IClientPlayer.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Game;
using Game.Battles.Datas;
using Game.Data;

namespace GameServer
{
    public class Account
    {
        public string account, check, drabeviaid;
        public int checkTime, giftDay, rankWeek = Week, supportCount;
        // Null until the player is created.
        public PlayerAsyncData data;
        // The connection the player is in the game through, if any.
        public PlayerLogic online;
        public Dictionary<int, int> battleDatas = new Dictionary<int, int>(), receivedGifts = new Dictionary<int, int>();
        // Wins and losses by role (the player info screen) and by RankingType (the rankings).
        public Dictionary<int, BattleResult> roleResults = new Dictionary<int, BattleResult>(), ranks = new Dictionary<int, BattleResult>();
        public Game.Collections.Queue<BattleRecords> records = new Game.Collections.Queue<BattleRecords>();
        public Dictionary<Guid, FriendInfo> friends = new Dictionary<Guid, FriendInfo>();
        public List<Guid> supports = new List<Guid>();

        public PlayerInfo info { get { return data.baseInfo; } }

        // Items by type, then id; type 1 are gifts.
        public Dictionary<int, int> Items(int type)
        {
            Dictionary<int, int> items;
            if (!data.itemsDic.TryGetValue(type, out items))
                data.itemsDic[type] = items = new Dictionary<int, int>();
            return items;
        }

        static int Week { get { return (DateTime.Today - new DateTime(2016, 1, 4)).Days / 7; } }

        // The weekly rankings start again each Monday.
        public BattleResult Rank(int type)
        {
            if (Week != rankWeek)
            {
                rankWeek = Week;
                ranks.Keys.Where(t => t != (int)RankingType.Ranking_All_Win).ToList().ForEach(t => ranks.Remove(t));
            }
            BattleResult result;
            ranks.TryGetValue(type, out result);
            return result;
        }
    }

    public class World : IWorldFriendFromServer
    {
        public Settings settings;
        public Value_Table values = new Value_Table();
        public GiftPacks_Table giftPacks = new GiftPacks_Table();
        public _Table<Packs_TableItem> packs = new _Table<Packs_TableItem>();
        public _Table<Platform_TableItem> platforms = new _Table<Platform_TableItem>();
        public DateTime openTime = DateTime.Now;
        public List<Announcement> announcements;
        public Dictionary<ServerListSysDataKey, List<ServerListSysData>> rooms;
        public Battles battles;
        Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        Dictionary<string, string> tokens = new Dictionary<string, string>();
        Dictionary<Guid, Account> players = new Dictionary<Guid, Account>();
        int nextUserId = 10001;

        public World(Settings _settings)
        {
            settings = _settings;
            Load(values, settings.valueTable);
            Load(giftPacks, settings.giftPackTable);
            Load(packs, settings.packsTable);
            Load(platforms, settings.platformTable);
            announcements = settings.notices.Select(n => n.Split('|')).Select((n, i) => new Announcement
            {
                guid = i.ToString(), title = n[0], content = n.Length > 1 ? n[1] : "", anType = AnnouncementType.General,
                startTime = openTime, endTime = openTime.AddYears(1),
            }).ToList();
            var type = new ServerListSysDataKey { id = 1, name = "Standard" };
            rooms = new Dictionary<ServerListSysDataKey, List<ServerListSysData>>();
            rooms[type] = settings.rooms.Select((r, i) =>
            {
                int[] roles = r.Split(';').Select(int.Parse).ToArray();
                int level = i < settings.areaLevels.Length ? int.Parse(settings.areaLevels[i]) : 1;
                return new ServerListSysData
                {
                    id = i + 1, players = roles, player_count = roles.Sum(), name = roles.Sum() + " players",
                    game_mode = (int)GameModeType.GameMode_Video, police = 1, roomtype = type.id, mode_name = roles.Sum() > 9 ? 20502 : 20501,
                    titleName = type.name, titleOrder = type.id, isPrison = -1, needLevel = level, defaultLevel = level,
                };
            }).ToList();
        }

        // A table missing from the client's resources stays empty; the values keep their defaults.
        void Load(_Table table, string path)
        {
            string file = Path.Combine(settings.resources ?? "", path), dir = Path.GetDirectoryName(file);
            file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(file) + ".*").FirstOrDefault(f => !f.EndsWith(".meta")) : null;
            if (file != null)
                table.Load(File.ReadAllText(file));
            else if (!(table is Value_Table))
                table.Load("");
            MyLog.Log("table {0}: {1}", path, file ?? "not found");
        }

        // The login service's part: the account named in the SDK's parameters, or the one a token
        // stands for, gets a new check.
        public LoginData_V1 Login(GameToLoginDataV2 arg)
        {
            Func<string, string> param = key => (arg.config ?? new List<KVInfo>()).Where(kv => kv.key == key).Select(kv => kv.v).FirstOrDefault();
            string name = param("account"), token = param("token") ?? "";
            if (string.IsNullOrEmpty(name) && !tokens.TryGetValue(token, out name))
                tokens[token] = name = Guid.NewGuid().ToString("N");
            Account a;
            if (!accounts.TryGetValue(name, out a))
                accounts[name] = a = new Account { account = name };
            a.check = Guid.NewGuid().ToString("N");
            if (platforms.GetItemByID(arg.platformid) is Platform_TableItem p && p.plat_type == (int)PlatformType.DrabeVia)
                a.drabeviaid = name;
            a.checkTime = TimeMgr.singleton.second;
            MyLog.Log("login: account {0} (platform {1}, {2}, version {3})", name, arg.platformid, arg.systemType, arg.exeVersion);
            return new LoginData_V1
            {
                account = name, check = a.check, public_ip = settings.ip, port = settings.gamePort,
                downloadData = new DownLoadData
                {
                    exeVersion = settings.exeVersion, exeUrl = Older(arg.exeVersion, settings.exeVersion) ? settings.exeUrl : "",
                    resVersion = settings.resVersion, resUrl = Older(arg.resVersion, settings.resVersion) ? settings.resUrl : "",
                },
            };
        }

        static bool Older(string have, string need)
        {
            Version h, n;
            return Version.TryParse(need, out n) && (!Version.TryParse(have, out h) || h < n);
        }

        // The account whose check this is, while the check is young enough.
        public Account Verify(string account, string check)
        {
            Account a;
            if (account == null || !accounts.TryGetValue(account, out a) || a.check != check
                || TimeMgr.singleton.second - a.checkTime > values.login_check_max_time)
                return null;
            return a;
        }

        public eCreatePlayerResult NameRule(string name)
        {
            int length = name == null ? 0 : StringHelper.ComputNameCharCount(name);
            if (length < values.player_name_min_length || length > values.player_name_max_length)
                return eCreatePlayerResult.LengthError;
            return players.Values.Any(p => p.info.name == name) ? eCreatePlayerResult.SameName : eCreatePlayerResult.Success;
        }

        public eCreatePlayerResult CreatePlayer(Account a, string name, string customIcon, int iconId)
        {
            var result = a.data != null ? eCreatePlayerResult.Fail : NameRule(name);
            if (result != eCreatePlayerResult.Success)
                return result;
            a.data = new PlayerAsyncData
            {
                baseInfo = new PlayerInfo
                {
                    account = a.account, guid = Guid.NewGuid(), name = name, user_id = nextUserId++, customIcon = customIcon,
                    icon_id = iconId, level = 1, game_mode = (int)GameModeType.GameMode_Video, token = Guid.NewGuid().ToString("N"), drabeviaid = a.drabeviaid,
                },
                giftPack = new GiftPackData { lastGetTime = TimeMgr.singleton.second },
            };
            NewGiftDay(a);
            players[a.info.guid] = a;
            MyLog.Log("player {0} created for account {1}", name, a.account);
            return result;
        }

        public bool Rename(Account a, string name)
        {
            bool ok = NameRule(name) == eCreatePlayerResult.Success;
            if (ok)
                a.info.name = name;
            return ok;
        }

        public Account Find(Guid guid)
        {
            Account a;
            players.TryGetValue(guid, out a);
            return a;
        }

        // Each day the packs can be taken again, in table order, at most get_gift_pack_day_count.
        public bool NewGiftDay(Account a)
        {
            int day = (TimeMgr.singleton.Now.Date - TimeBaseMgr.cStartTime).Days;
            if (a.giftDay == day)
                return false;
            a.giftDay = day;
            a.data.giftPack.getDayCount = 0;
            a.data.giftPack.nextGiftPack = giftPacks.data_arr.Length > 0 ? 0 : -1;
            return true;
        }

        // The next pack, once its time since the last one has passed: its items go to the player.
        public GiftPackData OpenGiftPack(Account a)
        {
            var g = a.data.giftPack;
            var pack = giftPacks.GetPacks(g.nextGiftPack);
            int now = TimeMgr.singleton.second;
            if (pack == null || now - g.lastGetTime < pack.time)
                return null;
            var items = packs.GetItemByID(pack.packid);
            foreach (var item in items == null ? new Packs_TableItem.Item[0] : items.items.Where(i => i.number > 0))
            {
                var have = a.Items(item.type);
                have[item.props] = have.GetValueOrDefault(item.props) + item.number;
            }
            g.lastGetTime = now;
            g.getDayCount++;
            g.nextGiftPack = g.getDayCount < values.get_gift_pack_day_count && g.nextGiftPack + 1 < giftPacks.data_arr.Length ? g.nextGiftPack + 1 : -1;
            return g;
        }

        public bool GiveGift(Account a, Guid target, int giftId)
        {
            var b = Find(target);
            var gifts = a.Items(1);
            if (b == null || gifts.GetValueOrDefault(giftId) <= 0)
                return false;
            gifts[giftId]--;
            b.receivedGifts[giftId] = b.receivedGifts.GetValueOrDefault(giftId) + 1;
            return true;
        }

        public ChatPlayerInfo ChatInfo(Account a)
        {
            return new ChatPlayerInfo { info = a.info, battle_result = a.roleResults, receive_gifts = a.receivedGifts };
        }

        // The players with a score, best first, numbered from 1.
        List<T> Ranked<T>(Func<Account, T> row, Func<T, int> score, Action<T, int> setRanking)
        {
            var list = players.Values.Select(row).Where(r => score(r) > 0).OrderByDescending(score).Take(values.RankingMaxPlayerCount).ToList();
            for (int i = 0; i < list.Count; i++)
                setRanking(list[i], i + 1);
            return list;
        }

        public List<PlayerRanking> Rankings(int type)
        {
            return Ranked(a =>
            {
                var r = a.Rank(type);
                return new PlayerRanking { name = a.info.name, guid = a.info.guid, level = a.info.level, wins = r.win, rate = r.win == 0 ? 0 : 100f * r.win / (r.win + r.fail) };
            }, r => r.wins, (r, i) => r.ranking = i);
        }

        public List<PlayerRankData> DataRankings(int type)
        {
            return Ranked(a => new PlayerRankData { name = a.info.name, score = a.battleDatas.GetValueOrDefault(type) }, r => r.score, (r, i) => r.ranking = i);
        }

        public List<AnchorInfo> Anchors()
        {
            // A streamer seated in a room that waits for players can be joined; one playing is live.
            return players.Values.Where(a => settings.anchors.Contains(a.account)).Select((a, i) =>
            {
                var seat = battles == null ? null : battles.SeatOf(a);
                var info = new AnchorInfo
                {
                    id = i + 1, valid = true, playerID = a.info.guid, anchorID = a.info.user_id.ToString(), anchorIcon = a.info.customIcon,
                    anchorName = a.info.name, drabeviaAccount = a.info.drabeviaid, supportCount = a.supportCount, state = (int)eAnchorState.Free,
                };
                if (seat != null)
                {
                    info.state = (int)(seat.room.stage == Game.LangRenSha_Stage.Stage_Begin_Ready ? eAnchorState.Confirming : eAnchorState.Live);
                    info.roomID = seat.room.number;
                    info.roomKey = seat.room.password;
                    info.gameName = seat.room.set.name;
                    info.pos = seat.pos;
                }
                return info;
            }).ToList();
        }

        public void Support(Account a, Guid anchor)
        {
            var b = Find(anchor);
            if (b != null && b != a && settings.anchors.Contains(b.account) && !a.supports.Contains(anchor))
            {
                a.supports.Add(anchor);
                b.supportCount++;
            }
        }

        #region friends
        static void Call(Account a, string name, params object[] args)
        {
            if (a.online != null)
                a.online.client.PostSend(name, args);
        }

        static int FriendCount(Account a)
        {
            return a.friends.Values.Count(f => f.state == FriendApplyState.IsFriend);
        }

        public void ApplyFriend(Guid guid, Guid target)
        {
            Account a = Find(guid), b = Find(target);
            if (a == null || b == null || a == b || a.friends.ContainsKey(target))
                return;
            if (FriendCount(a) >= values.max_friend_count)
            {
                Call(a, "FriendMaxLimit");
                return;
            }
            var mine = new FriendInfo { dbId = Guid.NewGuid(), createTime = DateTime.Now, isOnline = b.online != null, mFriend = b.info, state = FriendApplyState.SelfApply };
            a.friends[target] = mine;
            b.friends[guid] = FriendInfo.ChangeFriend(a.info, mine);
            b.friends[guid].isOnline = true;
            Call(a, "AddApplyFriend", mine);
            Call(b, "AddReceiveApplyFriend", b.friends[guid]);
        }

        public void FriendAgree(Guid guid, Guid target)
        {
            Account a = Find(guid), b = Find(target);
            FriendInfo f;
            if (a == null || b == null || !a.friends.TryGetValue(target, out f) || f.state != FriendApplyState.OtherApply)
                return;
            if (FriendCount(a) >= values.max_friend_count || FriendCount(b) >= values.max_friend_count)
            {
                Call(a, "FriendMaxLimit");
                return;
            }
            f.state = b.friends[guid].state = FriendApplyState.IsFriend;
            Call(a, "DeleteReceiveApplyFriend", target);
            Call(a, "AddPlayerToFriend", f);
            Call(b, "DeleteApplyFriend", guid);
            Call(b, "AddPlayerToFriend", b.friends[guid]);
        }

        public void FriendIgnore(Guid guid, Guid target)
        {
            Account a = Find(guid), b = Find(target);
            FriendInfo f;
            if (a == null || b == null || !a.friends.TryGetValue(target, out f) || f.state != FriendApplyState.OtherApply)
                return;
            a.friends.Remove(target);
            b.friends.Remove(guid);
            Call(a, "DeleteReceiveApplyFriend", target);
            Call(b, "DeleteApplyFriend", guid);
        }

        public void RemoveFriend(Guid guid, Guid target)
        {
            Account a = Find(guid), b = Find(target);
            if (a == null || b == null || !a.friends.Remove(target))
                return;
            b.friends.Remove(guid);
            Call(a, "ReturnRemoveFriend", target);
            Call(b, "ReturnRemoveFriend", guid);
        }

        public void GetFriendsToClient(Guid guid)
        {
            var a = Find(guid);
            if (a == null)
                return;
            foreach (var f in a.friends)
                f.Value.isOnline = Find(f.Key).online != null;
            Call(a, "ReturnAllFriend", a.friends);
        }

        // Some players near the player's level who are not yet its friends.
        public void RefreshFriend(Guid guid)
        {
            var a = Find(guid);
            if (a == null)
                return;
            var found = players.Values.Where(p => p != a && !a.friends.ContainsKey(p.info.guid) && Math.Abs(p.info.level - a.info.level) <= values.friend_match_range)
                .OrderBy(p => Guid.NewGuid()).Take(values.friend_match_count).Select(p => p.info);
            Call(a, "ReturnRefreshFriend", new Game.Collections.Queue<PlayerInfo>(found));
        }

        public void FindFriendByUserId(Guid guid, int userId)
        {
            Found(guid, p => p.info.user_id == userId);
        }

        public void FindFriendByName(Guid guid, string name)
        {
            Found(guid, p => p.info.name == name);
        }

        void Found(Guid guid, Func<Account, bool> match)
        {
            var a = Find(guid);
            var p = players.Values.FirstOrDefault(match);
            if (a != null)
                Call(a, "ReturnFindFriend", new FriendPlayerInfo { playInfo = p == null ? null : p.info, isSucceed = p != null });
        }
        #endregion
    }
}

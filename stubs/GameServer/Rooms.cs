/*
 * Stands in for the game's servers: the player's room calls and the rooms they lead to. CreateRoom
 * opens a room of a room set (ServerListSysData id) with a number and password of its own and seats
 * its creator as owner; JoinRoom finds one by number with the checks EnterRoomResult names (not
 * found, wrong password, kicked a moment ago, roles being dealt, started, full); JoinBattle waits
 * for a quick match of a set: a created room whose owner opened it to the match takes waiting
 * players, and as soon as a set's count of players waits they get a room of their own. Each room is
 * a battle scene of the battle server (BattleRoom); EnterBattleScene sends the player there. The end
 * of a round feeds each player's records, battle data, rankings and exp here.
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
    public partial class PlayerLogic
    {
        void NotServed(string call)
        {
            MyLog.LogWarning("{0} from {1}: teams are not served", call, me.info.name);
        }

        public void CreateRoom(int roomId)
        {
            world.battles.Create(me, roomId);
        }

        public void JoinRoom(int roomId, string password)
        {
            var result = world.battles.Join(me, roomId, password);
            if (result != EnterRoomResult.Succeed)
                client.PostSend("JoinRoomError", result);
        }

        public void JoinBattle(int roomId)
        {
            world.battles.Wait(me, roomId);
        }

        public void ExitQuicklyBattle()
        {
            world.battles.StopWaiting(me);
        }

        public void TeamStart() { NotServed("TeamStart"); }
        public void TeamExit() { NotServed("TeamExit"); }
    }

    public class Battles
    {
        public World world;
        public Settings settings;
        public _Table<Process_TableItem> process = new _Table<Process_TableItem>();
        public _Table<Skill_TableItem> skills = new _Table<Skill_TableItem>();
        public Random random = new Random();
        // A kicked player's room number and when, for JoinRoom's LeaveTime.
        public Dictionary<Account, KeyValuePair<int, int>> kicked = new Dictionary<Account, KeyValuePair<int, int>>();
        Dictionary<int, int> levelWins;
        Dictionary<int, BattleRoom> rooms = new Dictionary<int, BattleRoom>();
        Dictionary<Account, Seat> seated = new Dictionary<Account, Seat>();

        public Seat SeatOf(Account a)
        {
            Seat s;
            seated.TryGetValue(a, out s);
            return s;
        }
        Dictionary<ServerListSysData, List<Account>> waiting = new Dictionary<ServerListSysData, List<Account>>();

        public Battles(World _world)
        {
            world = _world;
            settings = world.settings;
            process.Load(Text("Process"));
            skills.Load(Text("Skill"));
            levelWins = Text("Rolelevel").Split('\n').Skip(1).Select(l => l.Split('\t')).Where(c => c.Length > 1)
                .ToDictionary(c => int.Parse(c[0]), c => int.Parse(c[1]));
        }

        public Value_Table values { get { return world.values; } }

        string Text(string table)
        {
            string file = Path.Combine(settings.resources ?? "", "Table", table + ".txt");
            return File.Exists(file) ? File.ReadAllText(file) : "";
        }

        ServerListSysData Set(int id)
        {
            return world.rooms.Values.SelectMany(l => l).FirstOrDefault(r => r.id == id);
        }

        public void Update()
        {
            foreach (var room in rooms.Values.ToList())
                room.Update();
        }

        public Seat Find(Guid scene, Guid player)
        {
            var room = rooms.Values.FirstOrDefault(r => r.guid == scene);
            return room == null ? null : room.taken.FirstOrDefault(s => s.a.info.guid == player && !s.left);
        }

        BattleRoom Open(ServerListSysData set, bool create)
        {
            int number;
            do
                number = random.Next(values.team_min_id, values.team_max_id + 1);
            while (rooms.ContainsKey(number));
            return rooms[number] = new BattleRoom(this, set, create) { number = number, password = random.Next(1000, 10000) };
        }

        public void Close(BattleRoom room)
        {
            rooms.Remove(room.number);
        }

        // The game server sends the player to its seat's scene; a seat it had elsewhere is left.
        public void Enter(Seat s)
        {
            Seat old;
            if (seated.TryGetValue(s.a, out old) && old != s)
                old.room.Leave(old);
            seated[s.a] = s;
            if (s.a.online != null)
                s.a.online.client.PostSend("EnterBattleScene", settings.ip, settings.battlePort, s.room.guid, s.check);
        }

        public void Left(Seat s)
        {
            Seat t;
            if (seated.TryGetValue(s.a, out t) && t == s)
                seated.Remove(s.a);
        }

        public void Create(Account a, int setId)
        {
            var set = Set(setId);
            if (set != null)
                Enter(Open(set, true).Sit(a, false));
        }

        public EnterRoomResult Join(Account a, int number, string password)
        {
            BattleRoom room;
            Seat s;
            KeyValuePair<int, int> kick;
            if (seated.TryGetValue(a, out s) && s.room.number == number)
                Enter(s);
            else if (!rooms.TryGetValue(number, out room))
                return EnterRoomResult.NotFindTeam;
            else if (room.password.ToString() != password)
                return EnterRoomResult.PassError;
            else if (kicked.TryGetValue(a, out kick) && kick.Key == number && TimeMgr.singleton.second - kick.Value < values.can_join_other_time)
                return EnterRoomResult.LeaveTime;
            else if (room.stage == LangRenSha_Stage.Stage_Char_Random)
                return EnterRoomResult.ChooseHero;
            else if (room.playing)
                return EnterRoomResult.HasStart;
            else if (room.free == 0)
                return EnterRoomResult.HasFull;
            else
                Enter(room.Sit(a, false));
            return EnterRoomResult.Succeed;
        }

        List<Account> Waiting(ServerListSysData set)
        {
            List<Account> list;
            if (!waiting.TryGetValue(set, out list))
                waiting[set] = list = new List<Account>();
            return list;
        }

        // A set that isn't known waits for the first set.
        public void Wait(Account a, int setId)
        {
            var set = Set(setId) ?? world.rooms.Values.SelectMany(l => l).First();
            StopWaiting(a);
            Waiting(set).Add(a);
            Match(set);
        }

        public void StopWaiting(Account a)
        {
            foreach (var list in waiting.Values)
                if (list.Remove(a))
                    Count(list);
        }

        public void Match(ServerListSysData set)
        {
            var list = Waiting(set);
            list.RemoveAll(a => a.online == null);
            foreach (var room in rooms.Values.Where(r => r.set == set && r.worldMatch && !r.playing).ToList())
                for (; room.free > 0 && list.Count > 0; list.RemoveAt(0))
                    Enter(room.Sit(list[0], true));
            for (; list.Count >= set.player_count; list.RemoveRange(0, set.player_count))
            {
                var room = Open(set, false);
                list.Take(set.player_count).ToList().ForEach(a => Enter(room.Sit(a, true)));
            }
            Count(list);
        }

        void Count(List<Account> list)
        {
            list.Where(a => a.online != null).ToList().ForEach(a => a.online.client.PostSend("QuicklyCount", list.Count));
        }

        // A player who leaves the room the quick match found it waits before it may match again.
        public void Punish(Account a)
        {
            if (a.online != null)
                a.online.client.PostSend("QuicklyToCDTime");
        }

        public void Gift(Account a, Guid target, int giftId)
        {
            Seat s, t;
            var b = world.Find(target);
            if (b != null && seated.TryGetValue(a, out s) && seated.TryGetValue(b, out t) && s.room == t.room)
                s.room.Relay(s, "PlayerGiveGift", s.pos, t.pos, giftId);
        }

        static readonly BattleDataType[,] roleData =
        {
            { BattleDataType.Farmer_Game_Times, BattleDataType.Farmer_Win_Times }, { BattleDataType.Wolf_Game_Times, BattleDataType.Wolf_Win_Times },
            { BattleDataType.Seer_Game_Times, BattleDataType.Seer_Win_Times }, { BattleDataType.Witch_Game_Times, BattleDataType.Witch_Win_Times },
            { BattleDataType.Hunter_Game_Times, BattleDataType.Hunter_Win_Times }, { BattleDataType.Gruad_Game_Times, BattleDataType.Gruad_Win_Times },
        };

        // A round's end: each player's record, battle data, wins and losses by role and ranking,
        // and a level's worth of wins (Rolelevel victory) a level up. Who left before the end
        // gets the record in the lobby; the new exp and level go out after the end stage.
        public void Result(BattleRoom room, List<Seat> played, int win)
        {
            foreach (var s in played)
            {
                var a = s.a;
                bool won = s.group == win;
                a.records.Enqueue(room.Mine(s));
                while (a.records.Count > values.battlerecord_max_count)
                    a.records.Dequeue();
                var keys = new List<BattleDataType> { BattleDataType.Join_Game_All_Times, won ? BattleDataType.Join_Game_Win_Times : BattleDataType.Join_Game_Lose_Times, roleData[s.role - 1, 0] };
                if (room.seats.Length == 9 || room.seats.Length == 12)
                    keys.Add(room.seats.Length == 9 ? BattleDataType.Join_9_Game_Times : BattleDataType.Join_12_Game_Times);
                if (won)
                    keys.AddRange(new[] { roleData[s.role - 1, 1], s.group == (int)PlayerGroup.Wolf ? BattleDataType.Wolf_Game_Win_Times : BattleDataType.GoodMan_Game_Win_Times });
                if (won && (room.seats.Length == 9 || room.seats.Length == 12))
                    keys.Add(room.seats.Length == 9 ? BattleDataType.Win_9_Game_Times : BattleDataType.Win_12_Game_Times);
                if (s.role == (int)PlayerType.Seer)
                    keys.AddRange(room.Mine(s).data_list.Where(d => d.check_number > 0 && !d.is_good).Select(d => BattleDataType.Seer_Check_Wolf));
                keys.ForEach(k => a.battleDatas[(int)k] = a.battleDatas.GetValueOrDefault((int)k) + 1);
                a.battleDatas[(int)BattleDataType.Join_Game_Win_Rate] = a.battleDatas.GetValueOrDefault((int)BattleDataType.Join_Game_Win_Times) * 100 / a.battleDatas[(int)BattleDataType.Join_Game_All_Times];
                int streak = a.battleDatas[(int)BattleDataType.Continuous_Win] = won ? a.battleDatas.GetValueOrDefault((int)BattleDataType.Continuous_Win) + 1 : 0;
                a.battleDatas[(int)BattleDataType.Continuous_Max_Win] = Math.Max(streak, a.battleDatas.GetValueOrDefault((int)BattleDataType.Continuous_Max_Win));
                var side = s.role == (int)PlayerType.Farmer ? RankingType.Ranking_Week_Farmer_Win : s.role == (int)PlayerType.Wolf ? RankingType.Ranking_Week_Wolf_Win : RankingType.Ranking_Week_God_Win;
                Tally(a.roleResults, s.role, a.roleResults.GetValueOrDefault(s.role), won);
                foreach (var t in new[] { RankingType.Ranking_All_Win, RankingType.Ranking_Week_Win, side })
                    Tally(a.ranks, (int)t, a.Rank((int)t), won);
                if (won && ++a.info.exp >= levelWins.GetValueOrDefault(a.info.level, int.MaxValue))
                {
                    a.info.level++;
                    a.info.exp = 0;
                }
                if (a.online == null)
                    continue;
                if (s.left)
                    a.online.client.PostSend("BattleEndRecord", room.Mine(s));
            }
        }

        static void Tally(Dictionary<int, BattleResult> results, int key, BattleResult r, bool won)
        {
            if (won)
                r.win++;
            else
                r.fail++;
            results[key] = r;
        }
    }
}

/*
 * Stands in for the game's servers: one room of the battle server, a battle scene. Its seats
 * (numbered from 1) hold the players who joined it. In the room's lobby (Stage_Begin_Ready) they
 * get ready, the owner may kick a seat or open the empty seats to the quick match; once every seat
 * is taken and ready a round is played: roles dealt from the room set's counts, each night the
 * wolves kill, the seer checks, the guard guards, the witch saves or poisons; on the first day the
 * sheriff election; the night's deaths (the hunter's shot, the badge, last words on the first
 * day); speeches in order, the vote and its deaths; a wolf may blow himself up while speeches run
 * and end the day; until a side is gone (no wolf alive, or no villager or no god alive) or
 * battle_max_day days have passed (nobody wins). Each stage waits for the players it asked, or
 * for its time (Process table, skill time_limit, night_max_time, player_talk_time,
 * vote_result_time for the vote's result and who is out or shot) times Settings.timeScale. The players
 * are called on IClientBattleScene and IClientBattlePlayer through their seat's ensured queue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Game;
using Game.Battles.Datas;
using Game.Data;
using Game.Messages;
using Game.NetObject;
using S = Game.LangRenSha_Stage;

namespace GameServer
{
    public class Seat
    {
        public BattleRoom room;
        public Account a;
        public int pos, role, check;
        public bool ready, dead, left, quick;
        // The stream number the player joined the room's video room with.
        public string sn = "";
        public BattleLogic net;
        // Made when the client has loaded the scene; its calls are kept until the client has them.
        public NetQueueBaseObject queue;
        public IMessageSender player, scene;
        public IMessageReciver reciver;

        public bool alive { get { return role > 0 && !dead; } }
        public int group { get { return role == (int)PlayerType.Wolf ? (int)PlayerGroup.Wolf : (int)PlayerGroup.GoodMan; } }

        // What the player at seat to sees of this one: its own role, and the wolves each other's.
        public PlayerBattleAsyncData Data(Seat to)
        {
            bool shown = to == this || (to != null && to.role == (int)PlayerType.Wolf && role == to.role);
            return new PlayerBattleAsyncData
            {
                id = pos, info = a.info, pos = pos, ply_id = shown ? role : 0, dead = dead, is_ready = ready, video_sn = sn,
                video_uid = a.info.guid.ToString("N"), state = left ? PlayerBattleState.Leave_State : net != null ? PlayerBattleState.Game_State : PlayerBattleState.Offline_State,
            };
        }
    }

    public class BattleRoom
    {
        public Battles battles;
        public Guid guid = Guid.NewGuid();
        public ServerListSysData set;
        public int number, password, owner = -1;
        public bool isCreate, worldMatch;
        public string video;
        public Seat[] seats;
        public S stage = S.Stage_Begin_Ready;
        int day, police = -1, guarded = -1, order;
        bool save, drug, talkEnd, selfKilled;
        Seat talker, selfKiller;
        double talkUntil, checkShown;
        List<Seat> applicants = new List<Seat>(), nightDead = new List<Seat>();
        Seat poisoned;
        List<int> seen = new List<int>(), voteResult;
        Dictionary<int, List<int>> votes;
        bool votePolice;
        Dictionary<Seat, (int skill, List<int> targets, string call, object[] args)> asked = new Dictionary<Seat, (int, List<int>, string, object[])>();
        Dictionary<Seat, int> acted = new Dictionary<Seat, int>();
        BattleRecords record = new BattleRecords();
        BattleData today = new BattleData();
        IEnumerator<Func<bool>> flow;
        Func<bool> wait;

        public BattleRoom(Battles _battles, ServerListSysData _set, bool create)
        {
            battles = _battles;
            set = _set;
            isCreate = create;
            seats = new Seat[set.player_count];
        }

        // The seer's check result (CheckUI) shows this long before the night moves on.
        const float CheckTime = 5;

        Value_Table values { get { return battles.values; } }
        public bool playing { get { return flow != null; } }
        public int free { get { return seats.Count(s => s == null); } }
        public IEnumerable<Seat> taken { get { return seats.Where(s => s != null); } }
        IEnumerable<Seat> alive { get { return taken.Where(s => s.alive); } }

        Seat At(int pos)
        {
            return pos > 0 && pos <= seats.Length ? seats[pos - 1] : null;
        }

        Seat[] Alive(PlayerType role)
        {
            return alive.Where(s => s.role == (int)role).ToArray();
        }

        void All(string name, params object[] args)
        {
            foreach (var s in taken.Where(s => s.queue != null && !s.left))
                s.scene.Send(name, args);
        }

        void Tell(Seat s, string name, params object[] args)
        {
            if (s.queue != null)
                s.player.Send(name, args);
        }

        public void Relay(Seat from, string name, params object[] args)
        {
            if (!from.left)
                All(name, args);
        }

        public void Update()
        {
            while (flow != null && (wait == null || wait()))
                wait = flow.MoveNext() ? flow.Current : null;
        }

        #region the room's lobby and its players
        public SceneAsyncData SceneData(Seat s)
        {
            var data = new SceneAsyncData
            {
                guid = guid, room_id = set.id, number = number, password = password, is_create = isCreate, world_match = worldMatch,
                BattleStart = playing, day = day, stage = (int)stage, police = police, OwnerPos = owner, ShowVoted = votes != null,
                record = Mine(s), video_room_id = video,
            };
            if (talker != null)
                data.states.Add(new TalkData { talking_pos = talker.pos, talkTime = (float)(talkUntil - TimeMgr.singleton.secondD), next_talk_pos = -1 });
            if (s.role == (int)PlayerType.Seer)
                data.states.Add(new SeerData { seer_list = seen.ToList() });
            return data;
        }

        public ScenePlayersData Players(Seat to)
        {
            return new ScenePlayersData { PlayerDatas = taken.Select(s => (ObjectBattleAsyncData)s.Data(to)).ToList() };
        }

        // The record of the last round as the player at seat s keeps it.
        public BattleRecords Mine(Seat s)
        {
            return new BattleRecords { data_list = record.data_list, player_dic = record.player_dic, my_number = s.pos, date_time = record.date_time, win_group = record.win_group, room_id = set.id };
        }

        public Seat Sit(Account a, bool quick)
        {
            int i = Array.IndexOf(seats, null);
            var s = seats[i] = new Seat { room = this, a = a, pos = i + 1, check = battles.random.Next(1, int.MaxValue), quick = quick };
            if (owner < 0)
                owner = s.pos;
            foreach (var t in taken.Where(t => t.queue != null && t != s))
                t.scene.Send("CreateObject", s.Data(t));
            return s;
        }

        // The client has the scene: what it was asked and hasn't answered is asked again; the owner
        // makes the room's video room (CreateVideoRoomResult) that the others then join.
        public void Entered(Seat s)
        {
            if (asked.TryGetValue(s, out var q))
                Tell(s, q.call, q.args);
            if (video == null && s.pos == owner)
                Tell(s, "CreateVideoRoom");
        }

        public void Online(Seat s)
        {
            if (!s.left)
                All("PlayerOnLine", s.pos, s.net != null);
        }

        public void VideoRoom(string id)
        {
            video = id;
            foreach (var s in taken)
                Tell(s, "JoinVideoRoom", id);
        }

        public void Ready(Seat s, bool ready)
        {
            if (s.left || playing)
                return;
            s.ready = ready;
            All("PlayerBattleReady", s.pos, ready);
            if (free == 0 && taken.All(t => t.ready))
                flow = Round().GetEnumerator();
        }

        public void StartMatch(Seat s, bool start)
        {
            if (s.pos != owner || !isCreate || playing)
                return;
            All("StartWorldMatch", worldMatch = start);
            if (start)
                battles.Match(set);
        }

        public void Kick(Seat s, int pos)
        {
            var t = At(pos);
            if (s.pos != owner || t == null || t == s || playing)
                return;
            All("PlayerRemove", pos);
            battles.kicked[t.a] = new KeyValuePair<int, int>(number, TimeMgr.singleton.second);
            Remove(t);
        }

        // Out of the room: in its lobby the seat is freed, in a round it stays, left, to the end.
        public void Leave(Seat s)
        {
            if (!playing)
                Remove(s);
            else if (!s.left)
            {
                s.left = true;
                battles.Left(s);
                All("PlayerExitBattle", s.pos);
            }
        }

        // A player still alive in a round can't leave it.
        public bool Exit(Seat s)
        {
            if (s.left)
                return true;
            if (s.alive && playing && stage != S.Stage_Battle_End)
                return false;
            if (s.quick && !playing && !s.left)
                battles.Punish(s.a);
            Leave(s);
            return true;
        }

        // The seat's connection, if it stays, calls nothing here any more.
        void Remove(Seat s)
        {
            seats[s.pos - 1] = null;
            s.left = true;
            if (s.reciver != null)
                s.queue.RemoveReciver(s.reciver);
            battles.Left(s);
            All("DestroyCharacter", s.pos);
            if (s.pos == owner)
                All("OwnerPlayer", owner = taken.Select(t => t.pos).DefaultIfEmpty(-1).First());
            if (free == seats.Length)
                battles.Close(this);
        }
        #endregion

        #region the players' calls in a round
        void Ask(Seat s, int skill, List<int> targets, string call, params object[] args)
        {
            asked[s] = (skill, targets, call, args);
            acted.Remove(s);
            Tell(s, call, args);
        }

        // The living seats the skill may be used on.
        List<int> Targets(Seat s, int skill)
        {
            var item = battles.skills.GetItemByID(skill);
            return alive.Where(t => item == null || item.self_use == 1 || t != s).Select(t => t.pos).ToList();
        }

        bool Done(IEnumerable<Seat> who)
        {
            return !who.Any(asked.ContainsKey);
        }

        int Acted(Seat s)
        {
            return s != null && acted.TryGetValue(s, out int pos) ? pos : -1;
        }

        public void UseSkill(Seat s, int skill, int pos)
        {
            if (!asked.TryGetValue(s, out var q) || q.skill != skill || (pos != -1 && !q.targets.Contains(pos)))
                return;
            asked.Remove(s);
            acted[s] = pos;
            Tell(s, "SkillOptEnd");
            if (skill == 1)
                foreach (var w in Alive(PlayerType.Wolf))
                    Tell(w, "KillPlayer", s.pos, pos);
            if (skill == 2 && pos > 0)
            {
                seen.Add(pos);
                checkShown = TimeMgr.singleton.secondD + CheckTime * battles.settings.timeScale;
                Tell(s, "PlayerGroup", pos, At(pos).group);
            }
        }

        public void WolfTalk(Seat s, int talkId, int pos, int plyId)
        {
            if (s.alive && s.role == (int)PlayerType.Wolf && stage == S.Stage_Night_Before)
                foreach (var w in Alive(PlayerType.Wolf))
                    Tell(w, "WolfTalk", s.pos, talkId, pos, plyId);
        }

        public void TalkEnd(Seat s)
        {
            talkEnd |= s == talker;
        }

        public void TalkOrder(Seat s, int by)
        {
            if (stage == S.Stage_Talk_Order && s.pos == police && order == 0 && (by == 1 || by == -1))
                order = by;
        }

        public void PoliceApply(Seat s, bool apply)
        {
            if (!s.alive)
                return;
            if (apply && stage == S.Stage_Police_Apply && !applicants.Contains(s))
                applicants.Add(s);
            else if (!apply && applicants.Remove(s))
            {
                today.giveup_apply_numbers.Add(s.pos);
                All("PlayerPoliceGiveUp", s.pos);
            }
        }

        public void KillSelf(Seat s)
        {
            if (!s.alive || s.role != (int)PlayerType.Wolf || selfKilled || (stage != S.Stage_Police_Player && stage != S.Stage_Player_Talk))
                return;
            selfKilled = true;
            selfKiller = s;
            Die(s);
            today.kill_self_number = s.pos;
            All("PlayerKillSelf", s.pos);
        }

        public void ShowVote(Seat s)
        {
            if (votes != null)
                Tell(s, "ShowVoteResult", votes, voteResult, votePolice);
        }
        #endregion

        #region the round
        void Stage(S s)
        {
            stage = s;
            asked.Clear();
            MyLog.Log("room {0}: {1}, day {2}", number, s, day);
            All("BattleStage", (int)s, day);
        }

        Func<bool> For(float seconds, Func<bool> done = null)
        {
            double end = TimeMgr.singleton.secondD + seconds * battles.settings.timeScale;
            return () => TimeMgr.singleton.secondD >= end || (done != null && done());
        }

        float Time(S s)
        {
            var item = battles.process.GetItemByID((int)s);
            return item == null ? 0 : item.time;
        }

        float SkillTime(int skill)
        {
            var item = battles.skills.GetItemByID(skill);
            return item == null ? 0 : item.time_limit;
        }

        void Die(Seat s)
        {
            s.dead = true;
            record.player_dic[s.pos].dead = true;
            today.dead_numbers.Add(s.pos);
        }

        void Die(List<Seat> list)
        {
            list.ForEach(Die);
            All("DeadList", list.Select(s => s.pos).ToList());
        }

        // The side that has won: GoodMan when no wolf lives, Wolf when no villager or no god does.
        int Winner()
        {
            var living = alive.ToList();
            if (!living.Any(s => s.role == (int)PlayerType.Wolf))
                return (int)PlayerGroup.GoodMan;
            if ((set.players[0] > 0 && !living.Any(s => s.role == (int)PlayerType.Farmer)) || (set.players.Skip(2).Sum() > 0 && !living.Any(s => s.role > (int)PlayerType.Wolf)))
                return (int)PlayerGroup.Wolf;
            return 0;
        }

        // The targets voted for by most (the sheriff's vote counting one and a half in the day).
        List<int> Count(List<Seat> voters, bool day)
        {
            votes = new Dictionary<int, List<int>>();
            votePolice = !day;
            foreach (var v in voters)
            {
                int t = Math.Max(Acted(v), 0);
                if (!votes.ContainsKey(t))
                    votes[t] = new List<int>();
                votes[t].Add(v.pos);
            }
            var score = votes.Where(p => p.Key > 0).ToDictionary(p => p.Key, p => p.Value.Sum(v => day && v == police ? 1.5 : 1));
            return voteResult = score.Where(p => p.Value == score.Values.Max()).Select(p => p.Key).ToList();
        }

        IEnumerable<Func<bool>> Round()
        {
            var roles = battles.settings.deal.Length >= seats.Length ? battles.settings.deal.Select(int.Parse).ToList()
                : set.players.SelectMany((n, i) => Enumerable.Repeat(i + 1, n)).OrderBy(r => battles.random.Next()).ToList();
            record = new BattleRecords { date_time = DateTime.Now, room_id = set.id };
            foreach (var s in taken)
            {
                s.role = roles[s.pos - 1];
                s.ready = false;
                record.player_dic[s.pos] = new BattleRecordPlayer { ply_id = s.role, icon_id = s.a.info.icon_id, name = s.a.info.name, customIcon = s.a.info.customIcon, guid = s.a.info.guid };
            }
            police = guarded = -1;
            save = drug = true;
            votes = null;
            seen.Clear();
            foreach (var s in taken.Where(s => s.queue != null))
                s.scene.Send("PlayerChars", taken.Where(t => t.Data(s).ply_id > 0).ToDictionary(t => t.pos, t => t.role));
            All("BattleStart");
            Stage(S.Stage_Char_Random);
            yield return For(Time(S.Stage_Char_Random));
            while (true)
            {
                record.data_list.Add(today = new BattleData());
                Stage(S.Stage_Day_To_Night);
                yield return For(Time(S.Stage_Day_To_Night));
                foreach (var w in Night())
                    yield return w;
                day++;
                selfKilled = false;
                Stage(S.Stage_Night_To_Day);
                yield return For(Time(S.Stage_Night_To_Day));
                if (day == 1 && set.police == 1)
                    foreach (var w in Election())
                        yield return w;
                Stage(S.Stage_Kill_Result);
                Die(nightDead);
                yield return For(Time(S.Stage_Kill_Result));
                foreach (var w in Deaths(nightDead, day == 1, poisoned))
                    yield return w;
                if (Winner() == 0)
                    foreach (var w in selfKilled ? SelfKill() : Day())
                        yield return w;
                if (Winner() != 0 || day >= values.battle_max_day)
                    break;
            }
            int win = record.win_group = Winner();
            Stage(S.Stage_Battle_End);
            foreach (var s in taken.Where(s => s.queue != null && !s.left))
                s.scene.Send("BattleOver", win, Mine(s));
            battles.Result(this, taken.ToList(), win);
            yield return For(Time(S.Stage_Battle_End));
            // Only now, so that the win screen counts this win on the exp from before it.
            foreach (var s in taken.Where(s => s.a.online != null))
                s.a.online.client.PostSend("PlayerExpLv", s.a.info.exp, s.a.info.level);
            foreach (var s in taken.Where(s => s.left).ToList())
                Remove(s);
            foreach (var s in taken)
            {
                s.ready = s.dead = false;
                s.role = 0;
            }
            day = 0;
            police = -1;
            votes = null;
            flow = null;
            Stage(S.Stage_Begin_Ready);
        }

        IEnumerable<Func<bool>> Night()
        {
            Stage(S.Stage_Night_Before);
            var acting = alive.Where(s => s.role == (int)PlayerType.Wolf || s.role == (int)PlayerType.Seer || s.role == (int)PlayerType.Guard).ToList();
            foreach (var s in acting)
            {
                if (s.role == (int)PlayerType.Wolf)
                    Ask(s, 1, Targets(s, 1), "StartWolfKill");
                else if (s.role == (int)PlayerType.Seer)
                    Ask(s, 2, Targets(s, 2), "StartSeer");
                else
                    Ask(s, 6, Targets(s, 6).Where(p => p != guarded).ToList(), "StartGuard", guarded);
            }
            yield return For(values.night_max_time, () => Done(acting) && TimeMgr.singleton.secondD >= checkShown);
            int kill = Alive(PlayerType.Wolf).Select(Acted).Where(p => p > 0).GroupBy(p => p).OrderByDescending(g => g.Count()).Select(g => g.Key).DefaultIfEmpty(-1).First();
            var seer = acting.FirstOrDefault(s => s.role == (int)PlayerType.Seer);
            today.check_number = Math.Max(Acted(seer), 0);
            today.is_good = today.check_number > 0 && At(today.check_number).group == (int)PlayerGroup.GoodMan;
            guarded = Acted(acting.FirstOrDefault(s => s.role == (int)PlayerType.Guard));
            var witch = Alive(PlayerType.Witch).FirstOrDefault();
            int saved = -1, drugged = -1;
            if (witch != null && (save || drug))
            {
                Stage(S.Stage_Night_After);
                if (save)
                {
                    Ask(witch, 3, kill > 0 && (kill != witch.pos || day == 0) ? new List<int> { kill } : new List<int>(), "StartWitchSave", kill);
                    yield return For(SkillTime(3), () => Done(new[] { witch }));
                    save = (saved = Acted(witch)) < 0;
                }
                if (drug && saved < 0)
                {
                    Ask(witch, 4, Targets(witch, 4), "StartWitchDrug");
                    yield return For(SkillTime(4), () => Done(new[] { witch }));
                    drug = (drugged = Acted(witch)) < 0;
                }
            }
            today.kill_number = Math.Max(kill, 0);
            today.save_number = Math.Max(saved, 0);
            today.drug_number = Math.Max(drugged, 0);
            today.guard_number = Math.Max(guarded, 0);
            nightDead = new List<Seat>();
            if (kill > 0 && kill != saved && kill != guarded)
                nightDead.Add(At(kill));
            poisoned = At(drugged);
            if (poisoned != null && !nightDead.Contains(poisoned))
                nightDead.Add(poisoned);
        }

        IEnumerable<Func<bool>> Election()
        {
            applicants.Clear();
            Stage(S.Stage_Police_Apply);
            yield return For(Time(S.Stage_Police_Apply), () => alive.All(applicants.Contains));
            if (applicants.Count == 0)
                yield break;
            today.apply_numbers = applicants.Select(s => s.pos).ToList();
            All("PoliceList", today.apply_numbers.ToList());
            Stage(S.Stage_Police_Player);
            foreach (var w in Talks(applicants.ToList(), applicants.Contains))
                yield return w;
            if (selfKilled)
                yield break;
            int chief = applicants.Count == 1 ? applicants[0].pos : -1;
            if (applicants.Count > 1)
            {
                var voters = alive.Where(s => !today.apply_numbers.Contains(s.pos)).ToList();
                var targets = applicants.Select(s => s.pos).ToList();
                Stage(S.Stage_Police_Vote);
                foreach (var v in voters)
                    Ask(v, 7, targets, "PlayerVote", 7, targets.ToList());
                yield return For(Time(S.Stage_Police_Vote), () => Done(voters));
                var top = Count(voters, false);
                Stage(S.Stage_Police_Vote_Result);
                All("VoteResult", votes, top, true);
                yield return For(values.vote_result_time);
                chief = top.Count == 1 ? top[0] : -1;
            }
            All("PolicePlayer", police = chief);
            today.police_number = Math.Max(chief, 0);
        }

        IEnumerable<Func<bool>> Day()
        {
            var chief = At(police);
            var speakers = alive.ToList();
            if (chief != null && chief.alive)
            {
                order = 0;
                Stage(S.Stage_Talk_Order);
                yield return For(Time(S.Stage_Talk_Order), () => order != 0);
                All("TalkOrder", order = order == 0 ? 1 : order);
                int n = seats.Length;
                speakers = Enumerable.Range(1, n).Select(i => seats[((chief.pos - 1 + order * i) % n + n) % n]).Where(s => s != null && s.alive).ToList();
            }
            Stage(S.Stage_Player_Talk);
            foreach (var w in Talks(speakers, s => s.alive))
                yield return w;
            if (selfKilled)
            {
                foreach (var w in SelfKill())
                    yield return w;
                yield break;
            }
            var voters = alive.ToList();
            Stage(S.Stage_Player_Vote);
            foreach (var v in voters)
            {
                var targets = Targets(v, 9);
                Ask(v, 9, targets, "PlayerVote", 9, targets.ToList());
            }
            yield return For(Time(S.Stage_Player_Vote), () => Done(voters));
            var top = Count(voters, true);
            Stage(S.Stage_Vote_Result);
            All("VoteResult", votes, top, false);
            yield return For(values.vote_result_time);
            var outs = top.Count == 1 ? new List<Seat> { At(top[0]) } : new List<Seat>();
            today.out_number = top.Count == 1 ? top[0] : 0;
            Stage(S.Stage_Vote_Out);
            Die(outs);
            yield return For(values.vote_result_time);
            foreach (var w in Deaths(outs, true, null))
                yield return w;
        }

        IEnumerable<Func<bool>> SelfKill()
        {
            Stage(S.Stage_Kill_Self);
            yield return For(Time(S.Stage_Kill_Self));
            foreach (var w in Deaths(new List<Seat> { selfKiller }, false, null))
                yield return w;
        }

        // What deaths bring while the round goes on: the hunter's shot (not when poisoned), the dead
        // sheriff handing the badge on, the last words.
        IEnumerable<Func<bool>> Deaths(List<Seat> dead, bool lastWords, Seat poison)
        {
            var hunter = dead.FirstOrDefault(s => s.role == (int)PlayerType.Hunter && s != poison);
            if (hunter != null && Winner() == 0)
            {
                Stage(S.Stage_Dead_Skill);
                Ask(hunter, 5, Targets(hunter, 5), "StartHunter");
                yield return For(SkillTime(5), () => Done(new[] { hunter }));
                var shot = At(Acted(hunter));
                if (shot != null)
                {
                    today.skill_player_number = hunter.pos;
                    today.skill_kill_number = shot.pos;
                    Die(new List<Seat> { shot });
                    dead = dead.Append(shot).ToList();
                    yield return For(values.vote_result_time);
                }
            }
            var chief = At(police);
            if (chief != null && chief.dead && Winner() == 0)
            {
                Stage(S.Stage_Police_Change);
                Ask(chief, 8, Targets(chief, 8), "PoliceChange");
                yield return For(SkillTime(8), () => Done(new[] { chief }));
                All("PolicePlayer", police = Acted(chief));
                today.change_police_number = police > 0 ? police : -1;
            }
            if (lastWords && dead.Count > 0 && Winner() == 0)
            {
                Stage(S.Stage_Dead_Talk);
                foreach (var w in Talks(dead, s => true))
                    yield return w;
            }
        }

        // Each speaker in turn, until its time is up or it ends its speech (or leaves); a player
        // offline gets the shorter offline time.
        IEnumerable<Func<bool>> Talks(List<Seat> list, Func<Seat, bool> still)
        {
            for (int i = 0; i < list.Count && !selfKilled; i++)
            {
                if (!still(list[i]))
                    continue;
                talker = list[i];
                talkEnd = false;
                float time = talker.net == null ? values.player_offline_talk_time : values.player_talk_time;
                talkUntil = TimeMgr.singleton.secondD + time * battles.settings.timeScale;
                if (talker.net == null)
                    All("PlayerOfflineTalk", talker.pos, time);
                else
                    All("PlayerTalk", talker.pos, time, i + 1 < list.Count ? list[i + 1].pos : -1);
                yield return For(time, () => talkEnd || selfKilled || talker.left);
            }
            talker = null;
        }
        #endregion
    }
}

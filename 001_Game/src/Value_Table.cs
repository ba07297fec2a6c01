/*
 * Keeps game-wide settings as public fields. Each starts with an initializer default. FillData
 * then overwrites each one from the row with a fixed numeric id, using ParseInt or ParseFloat. If
 * a row is missing or does not parse, the error is logged and the fallback passed in is used, so
 * loading never stops at a bad value. The timeout properties are computed from the current cycle
 * fields, so they follow whatever was loaded.
 */
using System;
using System.Collections.Generic;

namespace Game
{
    public class Value_Table : _Table<Value_TableItem>
    {
        /// <summary>
        /// These values only hold until FillData runs. Some are then replaced by a different
        /// fallback literal, not by the initializer.
        /// </summary>
        public int game_max_player_1 = 9;
        public int game_max_player_2 = 12;
        public int server_max_player = 10000;
        public int create_room_start_ready_max_time = 30;
        public int night_max_time = 30;
        public int online_count_time = 30;
        public int ranking_list_max_num = 4;
        public int player_talk_time = 60;
        public int police_change_skill = 7;
        public int create_video_room_max_time_out = 10;
        public int join_vieo_room_retry_time = 3;
        public int vote_result_time = 5;
        public int battlerecord_max_count = 50;
        public int battle_max_day = 30;
        public int aoto_quickly_time_out = 30;
        public int battle_client_connect_time_out = 5;
        public int battle_client_alive_cycle_time = 7; 

        /// <summary>
        /// Three cycles, e.g. 7 × 3 = 21 with the default. It is computed on each read, so it
        /// follows the loaded cycle time.
        /// </summary>
        public int battle_client_alive_timeout { get { return battle_client_alive_cycle_time * 3; } }

        public int create_player_time_out = 30;
        public int downloadTimeOut = 20;
        public int team_time_out = 3600;                           //退出游戏的时间限制
        public int team_min_id = 1000;
        public int team_max_id = 999999;

        public int client_max_connec_timeout = 10; //客户端最大连接超时时间

        public int client_battle_relogin_time = 300;//断开链接后，允许重连的最大时间（超过这个时间不允许重新连接）

        public int battle_waite_all_player_enter_scene = 15;//竞技场中，当大部分玩家已经进入游戏后，剩余等待时间

        public float battle_waite_all_player_connect = 20; //创建房间后等待所有玩家的最大时长

        public int game_client_alive_cycle_time = 10;   //游戏客户端检测客户端连接状态的周期时间 ，单位s    

        //10s检测一次，连续30s检测到都没有收到数据可以认为连接断开
        public int game_client_alive_timeout { get { return game_client_alive_cycle_time * 3; } }

        public int player_talk_offline_timeout = 20;     //离线交谈时间

        public int server_client_net_active_cycle_time = 10;     //网络适配器检测客户端连接状态的周期时间 ，单位s    

        //10s检测一次，连续30s检测到都没有收到数据可以认为游戏断开
        public int server_client_net_active_timeout { get { return server_client_net_active_cycle_time * 3; } }

        public int server_client_net_reconnect_cycle_time = 2; //网络适配器检测客户端连接通道重连的周期时间 ，单位s    

        public int player_name_min_length = 4; //玩家名称最小长度（像素）

        public int player_name_max_length = 14; //玩家名称最大长度（像素）

        public int quickly_punish_time = 10; //玩家掉线惩罚时间

        public int player_talk_offline_max_time = 60;     //离线交谈时间

        public int player_offline_talk_time = 5;     //离线交谈时间

        public int statistics_save_time = 600; //没过10分钟保存一次统计数据

        public int drabevia_sms_login_time = 60; //验证码发送间隔时间

        public int OnePlayerSpeekTime = 5;

        public int MaxPlayerCountSpeek = 2;

        public int friend_apply_save_day = 3; //好友申请保存三天
        public int max_friend_count = 100; //好友限制 
        public int friend_match_count = 20;//随机几个玩家
        public int friend_match_range = 5;  //随机范围
        public int friend_online_refresh_time = 5;   //刷新额友在线轮询时间

        public int owner_offline_max_time = 60;     //玩家离线达到这个值之后，解散小队

        public int FriendCommandTimeOut = 5;//网络传输响应时间

        public int RankingMaxPlayerCount = 20000;  //排行榜最高人数

        public int ready_time = 5;  //准备读秒时间

        /// <summary>
        /// 30 × 24 × 3600 = 2,592,000 seconds.
        /// </summary>
        public int RankingMaxLoadTime = 30 * 24 * 3600;  //排行榜最长加载时间

        public int aotuquickly = 10;  //自动下线时间

        //玩家上次玩别的玩法，与现在玩的这个玩法间隔
        public int can_join_other_time = 10;
        //玩家点击领取礼包的频率，1天几次？
        public int get_gift_pack_day_count = 10;

        //玩家点击开启海选岛开始匹配的间隔时间
        public int world_match_max_time = 10;

        //最大登陆时间
        public int login_check_max_time = 1 * 24 * 60 * 60;

        //玩家离线远程群组没人的危险时间,周期性检查
        public int player_offline_max_time = 120;


        public Value_Table()
            : base( new Dictionary<int, Value_TableItem>())
        {

        }

    	protected override bool FillData()
    	{
            base.FillData();

            // Ids 1–15 map in order to the first fifteen fields; later settings use ids that skip
            // some numbers.
            game_max_player_1 = ParseInt(1, 9);
            game_max_player_2 = ParseInt(2, 12); 
            server_max_player = ParseInt(3, 10000);
            create_room_start_ready_max_time = ParseInt(4, 30); 
            // The fallback here is 80, not the initializer's 30. A failed read therefore gives 80.
            night_max_time = ParseInt(5, 80); 
            online_count_time = ParseInt(6, 30); 
            ranking_list_max_num = ParseInt(7, 4); 
            player_talk_time = ParseInt(8, 60); 
            police_change_skill = ParseInt(9, 7); 
            create_video_room_max_time_out = ParseInt(10,10); 
            join_vieo_room_retry_time = ParseInt(11,3); 
            vote_result_time = ParseInt(12, 5); 
            battlerecord_max_count = ParseInt(13, 50); 
            battle_max_day = ParseInt(14, 30); 
            aoto_quickly_time_out = ParseInt(15, 30); 
            // Passing the field itself as the fallback keeps its initializer value when the row is
            // missing or bad.
            battle_client_alive_cycle_time = ParseInt(20, battle_client_alive_cycle_time);

            // The fallback is 600, while the initializer is 30.
            create_player_time_out = ParseInt(22, 600);
            downloadTimeOut = ParseInt(23, 20);
            team_time_out = ParseInt(24, 3600);

            team_min_id = ParseInt(25, 1000);
            team_max_id = ParseInt(26, 999999);

            client_battle_relogin_time = ParseInt(28, client_battle_relogin_time);
            client_max_connec_timeout = ParseInt(29, 10);

            battle_waite_all_player_enter_scene = ParseInt(30, 15);
            // This is the only setting read as a float.
            battle_waite_all_player_connect = ParseFloat(31, 20);

            game_client_alive_cycle_time = ParseInt(32, game_client_alive_cycle_time);
            player_talk_offline_timeout = ParseInt(33, 20);

            server_client_net_active_cycle_time = ParseInt(34, server_client_net_active_cycle_time);
            server_client_net_reconnect_cycle_time = ParseInt(35, server_client_net_reconnect_cycle_time);
            FriendCommandTimeOut = ParseInt(36, FriendCommandTimeOut);

            player_talk_offline_max_time = ParseInt(37, 60);

            player_offline_talk_time = ParseInt(38, 5);

            OnePlayerSpeekTime = ParseInt(39, 5);

            // The fallback is 5, while the initializer is 2.
            MaxPlayerCountSpeek = ParseInt(40, 5);

            friend_apply_save_day = ParseInt(41, 3);
            max_friend_count = ParseInt(42, 100); 
            friend_match_count = ParseInt(43, 20); 
            friend_match_range = ParseInt(44, 5); 
            friend_online_refresh_time = ParseInt(45, 5); 

            owner_offline_max_time = ParseInt(46, 60);

            player_name_min_length = ParseInt(50, 4);
            player_name_max_length = ParseInt(51, 14);

            statistics_save_time = ParseInt(53, 600);

            drabevia_sms_login_time = ParseInt(54, 60);

            RankingMaxPlayerCount = ParseInt(55, 20000);

            ready_time = ParseInt(56, 5);
            // Rows are read one at a time, so reading id 61 before 57 has no effect on either
            // value.
            aotuquickly = ParseInt(61, 10);

            RankingMaxLoadTime = ParseInt(57, RankingMaxLoadTime);

            quickly_punish_time = ParseInt(58, 10);

            can_join_other_time = ParseInt(62, 10);

            get_gift_pack_day_count = ParseInt(63, 10);
            world_match_max_time = ParseInt(64,10);

            // The fallback is 100, while the initializer is 120.
            player_offline_max_time = ParseInt(65, 100);

            login_check_max_time = ParseInt(100, login_check_max_time);

    		return true;
    	}

        private int ParseInt(int id, int idefault)
        {

            // str stays empty if the lookup itself throws, so the log shows an empty value.
            string str=string.Empty;
            try
            {
                // Any exception here or in int.Parse is caught: a missing row, a non-numeric
                // string, or a number beyond the int range. Each returns idefault after logging.
                str = this[id].value;
                return int.Parse(str);
            }
            catch (System.Exception)
            {
                MyLog.LogError("Value Table Pirse  error. id:{0}.value:{1}", id, str);
                return idefault;
            }
        }

        private float ParseFloat(int id, float idefault)
        {

            string str = string.Empty;
            try
            {
                str = this[id].value;
                // float.Parse uses the current culture, so the decimal separator the value needs
                // depends on the machine's culture settings.
                return float.Parse(str);
            }
            catch (System.Exception)
            {
                MyLog.LogError("Value Table Pirse  error. id:{0}.value:{1}", id, str);
                return idefault;
            }
        }

    }
}

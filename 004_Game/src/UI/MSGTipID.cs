/*
 * Ids the lobby screens name: Msgbox table rows (MSGTipID, MessageBoxEvent, MessageBoxType), Sound
 * table rows (ClientAudioIdx), the rankings screen's big tabs (BtnType) and the battle data
 * screen's role group (BattleDataGourp).
 */
namespace Game.UI
{
    public static class MSGTipID
    {
        public const int ChooseHero = 7;
        public const int FullPlayer = 8;
        public const int JoinRoomTipLeaveTime = 9;
        public const int JoinRoomTipPlayingFull = 10;
        public const int NotFindPlayerTip = 11;
    }

    public static class MessageBoxEvent
    {
        public const int chose_head_upload_failed = 22;
        public const int Matching_PlayerCancelTeam = 31;
        public const int Matching_Matching = 32;
    }

    public enum BtnType
    {
        BattleWinRanking,
        NumberRanking,
    }

    /// <summary>
    /// BattleData table groups: the small tabs count from 1.
    /// </summary>
    public enum BattleDataGourp
    {
        Role = 1,
    }
}

namespace Game.Tables
{
    public enum MessageBoxType
    {
        btn_text_43 = 43,
        btn_text_42 = 44,
    }
}

namespace Game.Utilities
{
    public static class ClientAudioIdx
    {
        public const int COUNT_DOWN = 82;
        public const int LOCK_TANK = 103;
    }
}

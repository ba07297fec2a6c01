/*
 * Stands in for the game's servers: the player's room and battle calls. Rooms, matching, teams and
 * the battle server they lead to come with a later part; until then each call is only logged.
 */
using Game;

namespace GameServer
{
    public partial class PlayerLogic
    {
        void NotServed(string call)
        {
            MyLog.LogWarning("{0} from {1}: rooms are not served yet", call, me.info.name);
        }

        public void CreateRoom(int roomId) { NotServed("CreateRoom"); }
        public void JoinRoom(int roomId, string password) { NotServed("JoinRoom"); }
        public void JoinBattle(int roomId) { NotServed("JoinBattle"); }
        public void ExitQuicklyBattle() { NotServed("ExitQuicklyBattle"); }
        public void TeamStart() { NotServed("TeamStart"); }
        public void TeamExit() { NotServed("TeamExit"); }
    }
}

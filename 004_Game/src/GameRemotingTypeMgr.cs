/*
 * The client's catalogue of remote types, shared by its game-server and battle-server connections.
 */
using Game.Messages;

namespace Game
{
    public class GameRemotingTypeMgr : RemotingTypeCatchMgr, ISingleton
    {
        static GameRemotingTypeMgr s_singleton;

        public GameRemotingTypeMgr()
        {
            s_singleton = this;
        }

        public static GameRemotingTypeMgr singleton { get { return s_singleton; } }

        public void ClearSingleton()
        {
            s_singleton = null;
        }
    }
}

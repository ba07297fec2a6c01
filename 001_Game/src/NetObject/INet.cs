/*
 * The remote interface every net sink answers on its own: Active is the keep-alive a peer sends
 * every active cycle, RequestCloseNet asks the peer to close the connection. Also the queue modes:
 * only an ensured queue numbers, acknowledges and resends its messages.
 */
using Game.Messages;

namespace Game.NetObject
{
    [MsgType8(250)]
    public interface INet
    {
        [MsgMethod(0)]
        void Active();
        [MsgMethod(1)]
        void RequestCloseNet();
    }

    public enum eNetQueueType
    {
        Unensure,
        Ensure,
        Net,
        // The queue of a player's own calls, chained behind its connection and resent after a
        // reconnect.
        SendRecive = Ensure,
        ClientAndServer = Ensure,
    }
}

/*
 * Runs TCP listeners on one port for both IPv4 and IPv6 and turns each accepted channel into a
 * connection object made by the subclass's Create. Received data reaches the base class's
 * ChannelRecive through a ChannelSink. Accepted connections join nets through an action queued on
 * MainLogic.singleton. Update adds per-listener cleanup of removed channels to the base update.
 * Stop closes connections first, then the listeners.
 */
using System.Net;
using System;
using System.Collections.Generic;
using Game.Net;
using Game.Net.Tcp;
namespace Game.NetObject
{
    public abstract class ServerObject : BaseServerObject,IDisposable
	{
        protected int mPort;
        protected abstract ServerNetChannelSink Create(IChannel channel);
        protected  List<TcpServerChannel> mServers = new List<TcpServerChannel>();
		public string name;
		/// <summary>
		/// Always uses MainLogic.singleton as the thread logic, so queued changes to nets run
		/// during that logic's UpdateRun.
		/// </summary>
		public ServerObject(IArrayPool<byte> _send_pool, Game.Messages.RemotingTypeCatchMgr remotingTypeCatchs):base(_send_pool,remotingTypeCatchs,MainLogic.singleton)
        {
		}

        public virtual void Start(string _name, int port,bool bExclusiveAddressUse = true)
        {
            try 
            {
                mPort = port;
				name = _name;
                MyLog.Log("Server Start {0} Port:{1}",name,port);
                // Each listener gets its own factory, which builds a ChannelSink wired to
                // ChannelRecive for every new channel.
                mServers.Add( new TcpServerChannel (IPAddress.Any, port,() => {
                    Game.Messages.ChannelSink sink = new Game.Messages.ChannelSink(mRemotingTypeCatchs, ChannelRecive);
                    return sink;
                },bExclusiveAddressUse));
                mServers.Add(new TcpServerChannel (IPAddress.IPv6Any, port,() => {
                    Game.Messages.ChannelSink sink = new Game.Messages.ChannelSink(mRemotingTypeCatchs, ChannelRecive);
                    return sink;
                },bExclusiveAddressUse));
                // Handlers are attached only after both listeners are constructed. If either
                // constructor throws, the error is logged and rethrown.
                foreach (var server in mServers)
                {
                    server.AcceptChannel += AcceptChannel;
                    server.ChannelError += ChannelError;
                    server.ChannelDispose += ChannelDispose;
                }
            }
            catch(Exception e)
            {
				SafeLog.LogError("Start {0} port:{1},Error!msg:{2}",this,port,e);
                throw e;
            }
		}
        public override void Stop()
        {
            base.Stop();
            foreach (var server in mServers)
            {
                try
                {
                    if (server != null)
                    {
						MyLog.Log("Server Stop Port:{0}", mPort);
                        server.Stop();
						MyLog.Log("Server Stop Port:{0} end", mPort);
                    }
                }
                catch (Exception e)
                {
					MyLog.Log("Server Stop Port:{0} end , error:{1}", mPort, e);
                }
            }
            mServers.Clear();
        }
        public void Dispose()
        {
            Stop();
        }
        void AcceptChannel(IChannel socket)
        {
            ServerNetChannelSink chanel = Create(socket);
            // Storing the sink on socket.data is what lets ChannelRecive and ChannelDispose find
            // the connection later.
            socket.data = chanel;
			// Queued rather than done here, so the connection appears in nets only after the next
			// UpdateRun.
			threadLogic.AddRun(() => {
				nets.Add(chanel); 
			});
        }
        public void StopListening()
        {
            foreach (var server in mServers)
            {
                try
                {
                    if (server != null)
                    {
						MyLog.Log("Server Stop Port:{0}", mPort);
                        // Stops accepting new channels but leaves existing connections in nets
                        // running.
                        server.StopListening(null);
						MyLog.Log("Server Stop Port:{0} end", mPort);
                    }
                }
                catch (Exception e)
                {
					MyLog.Log("Server Stop Port:{0} end , error:{1}", mPort, e);
                }
            }
        }

		void ChannelError(IChannel socket,Exception e)
        {
			SafeLog.Log("[{0}]error:{1}\n{2}",socket == null?"ip=null":socket.remoteIP,e.Message,e.StackTrace);
		}
		public override void Update (TimeInfo t)
		{
			base.Update (t);
            foreach (var server in mServers)
            {
                try
                {
                    if (server != null)
                    {
                        // Errors from one listener are logged and do not stop the remaining
                        // listeners from being updated.
                        server.UpdateRemoveChannels();
                    }
                }
                catch (Exception e)
                {
					MyLog.Log("Server Stop Port:{0} end , error:{1}", mPort, e);
                }
            }
        }

		public void ShutdownReciv()
		{
			foreach(var net in nets)
			{
				net.ShutdownReciv ();
			}
		}
	}
}

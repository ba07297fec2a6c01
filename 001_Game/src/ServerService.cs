/*
 * Binds each incoming connection to a per-session service object chosen by a service-type string.
 * Creators are registered by type. When the remote side calls UseService through IServerService,
 * the connection builds a ServerServiceLogic from the matching creator, registers it under the
 * session Guid and raises onCreateLogic. A newer connection with the same Guid closes the older
 * one's connection. Each connection forwards Update to its logic, and unregisters and closes the
 * logic when the connection closes.
 */
using System;
using System.Collections.Generic;
using Game.Messages;
using Game.NetObject;

namespace Game
{
    public abstract class ServerServiceLogic
    {
		private bool isClosed = false;
        protected ServerServiceLogic()
        {

        }
        public Game.NetObject.ServerNetChannelSink net {get;set;}
		public ConnectInfoData connectInfo { get;protected set; }
		public Game.ConfigHelper _params { get;protected set; }
		/// <summary>
		/// Valid only after Create has set connectInfo.
		/// </summary>
		public Guid guid{ get { return connectInfo.guid; } } 
		public virtual void Create(ServerNetChannelSink _net,ConnectInfoData connectInfo)
        {
			this.connectInfo = connectInfo;
            net = _net;
			this._params = new ConfigHelper(connectInfo._params);
        }
        public virtual void Update(TimeInfo t)
        {
         
        }

        public void Close()
        {
			// The isClosed flag makes repeat calls do nothing. OnClose runs before the connection
			// itself is closed.
			if (!isClosed) {
				isClosed = true;
				OnClose ();
				if (net != null) {
					net.Close ();
				}
			}
        }
		protected virtual void OnClose()
		{
            
		}
    }
    public class ServerService: Game.NetObject.ServerObject
    {
        Dictionary<string, IServerServiceLogicCreator> creaters = new Dictionary<string, IServerServiceLogicCreator>();
		public System.Collections.Generic.IEnumerable<IServerServiceLogicCreator> serviceCreaters { get { return creaters.Values; } }
		Dictionary<Guid, ServerServiceLogic> _logics = new Dictionary<Guid, ServerServiceLogic>();
        public System.Collections.Generic.IEnumerable<ServerServiceLogic> logics { get { return _logics.Values; } }

		public ServerService(IArrayPool<byte> _send_pool,RemotingTypeCatchMgr remotingTypeCatchs) : base(_send_pool,remotingTypeCatchs)
        {
           
        }
        public void RegCreator(IServerServiceLogicCreator creator)
        {
            // Dictionary.Add throws ArgumentException if a creator for the same serviceType is
            // already registered.
            creaters.Add(creator.serviceType, creator);
			MyLog.Log("Reg Service {0}",creator.serviceType);
        }
        public ServerServiceLogic CreateLogic(string serviceType)
        {
            IServerServiceLogicCreator creator;
            if(creaters.TryGetValue(serviceType,out creator))
            {
               ServerServiceLogic logic =  creator.Create();
                return logic;
            }
            else 
            {
                MyLog.LogError("ServerService create logic error!serviceType:{0}", serviceType);
            }
            return null;
        }
		protected override ServerNetChannelSink Create(Net.IChannel channel)
        {
            return new ServerServiceNet(this, channel);
        }

        
        class ServerServiceNet : ServerNetChannelSink, IServerService
        {
            ServerService server;
            public ServerServiceNet(ServerService _server,Net.IChannel channel):base(_server,channel, eNetQueueType.Net)
            {
                // Registers this connection as the receiver of IServerService calls, which is how
                // UseService is reached from the remote side.
                AddReciver(typeof(IServerService), this);
				server = _server;
            }
			ServerServiceLogic logic;
            public void UseService(string serviceType, Guid guid, Dictionary<string,string> _params)
            {
				// A second UseService call on the same connection closes the previous logic first.
				if (logic != null) {
					logic.Close ();
					logic = null;
				}
                logic = server.CreateLogic(serviceType);
                if (logic != null)
                {
					ServerServiceLogic oldLogic;
					// If another logic already holds this Guid, its connection is closed before
					// the map entry is replaced.
					if (server._logics.TryGetValue (guid, out oldLogic)) {
						if (oldLogic.net != null) {
							oldLogic.net.Close ();
							MyLog.Log ("Close old logic type {0},guid:{1}", oldLogic.GetType ().FullName, guid);
						}
					}
					
                    server._logics[guid] = logic;
					MyLog.Log("reg logic type {0},guid:{1}", logic.GetType().FullName,guid);
                    logic.Create(this,new ConnectInfoData(){ ServiceType = serviceType, guid = guid,_params = _params});
                    server.OnCreateLogic(logic);
                }
            }
			void UnregLogic (ServerServiceLogic l)
			{
				ServerServiceLogic cur;
				// The identity check stops a closing old logic from removing a newer logic
				// registered under the same Guid.
				if (server._logics.TryGetValue (l.guid, out cur) && cur == l) {
					server._logics.Remove (l.guid);
				}
			}
			public override void OnChannelError (Net.IChannel socket, Exception e)
			{
				base.OnChannelError (socket, e);
				SafeLog.LogError ("OnChannelError ,{0},msg:{1}",logic,e.Message);
			}
			public override void Update (TimeInfo t)
			{
				base.Update (t);
                if (logic != null)
                {
                    logic.Update(t);
                }
			}
            protected override void OnClose()
            {
                base.OnClose();
                if(logic != null)
                {
					// Unregistering before Close keeps the map from pointing at a closed logic.
					UnregLogic (logic);
					logic.Close ();
                    logic = null;
                }
            }
        }
		public event Action<ServerServiceLogic> onCreateLogic;
		void OnCreateLogic (ServerServiceLogic logic)
		{
			if (onCreateLogic != null) {
				onCreateLogic (logic);
			}
		}
    }

}

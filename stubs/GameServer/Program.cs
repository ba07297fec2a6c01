/*
 * Stands in for the game's servers: starts them on the address and ports of Settings (by default
 * 127.0.0.1: login service 5000, game server 5001, battle server 5002) and drives the clock and
 * the servers in a loop.
 * Usage: dotnet run --project stubs/GameServer [-- -name value ...], the names being Settings'.
 */
using System.Net;
using System.Threading;
using Game;
using Game.Messages;
using Game.Net.Tcp;

namespace GameServer
{
    public class Servers
    {
        public World world;
        public LoginService login;
        public ServerService game, battle;

        public Servers(Settings settings)
        {
            if (TimeMgr.singleton == null)
                new TimeMgr();
            if (MainLogic.singleton == null)
                new MainLogic();
            TimeMgr.singleton.Update();
            world = new World(settings);
            var types = new RemotingTypeCatchMgr();
            types.RegAssembly(typeof(IPlayer).Assembly);
            game = new AddressService(types, IPAddress.Parse(settings.ip));
            game.RegCreator(new PlayerService(world));
            game.Start("game", settings.gamePort);
            world.battles = new Battles(world);
            battle = new BattleServer(types, IPAddress.Parse(settings.ip), world.battles);
            battle.Start("battle", settings.battlePort);
            login = new LoginService(world);
        }

        public void Update()
        {
            TimeMgr.singleton.Update();
            login.Update();
            game.Update(TimeMgr.singleton.curTime);
            battle.Update(TimeMgr.singleton.curTime);
        }

        public void Stop()
        {
            login.Stop();
            game.Stop();
            battle.Stop();
        }
    }

    // A ServerService that listens on one address only, as the framework's accept does otherwise.
    class AddressService : ServerService
    {
        IPAddress address;

        public AddressService(RemotingTypeCatchMgr types, IPAddress _address) : base(MainLogic.singleton.pool_2K, types)
        {
            address = _address;
        }

        public override void Start(string _name, int port, bool bExclusiveAddressUse = true)
        {
            name = _name;
            mPort = port;
            MyLog.Log("Server Start {0} {1}:{2}", name, address, port);
            var server = new TcpServerChannel(address, port, () => new ChannelSink(mRemotingTypeCatchs, ChannelRecive), bExclusiveAddressUse);
            server.ChannelDispose += ChannelDispose;
            server.AcceptChannel += channel =>
            {
                var sink = Create(channel);
                channel.data = sink;
                threadLogic.AddRun(() => nets.Add(sink));
            };
            mServers.Add(server);
        }
    }

    static class Program
    {
        static void Main(string[] args)
        {
            var servers = new Servers(new Settings(args));
            while (true)
            {
                servers.Update();
                Thread.Sleep(1);
            }
        }
    }
}

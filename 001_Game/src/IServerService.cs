/*
 * What a client of a ServerService asks for: UseService names the service, the client's guid and
 * its parameters, and the server makes that service's logic through the creator registered for
 * the service type.
 */
using System;
using System.Collections.Generic;
using Game.Messages;

namespace Game
{
    [MsgType8(251)]
    public interface IServerService
    {
        [MsgMethod(0)]
        void UseService(string serviceType, Guid guid, Dictionary<string, string> _params);
    }

    public interface IServerServiceLogicCreator
    {
        string serviceType { get; }
        ServerServiceLogic Create();
    }
}

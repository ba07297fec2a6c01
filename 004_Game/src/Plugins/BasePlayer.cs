/*
 * What the logged-in player is to the rest of the client: its data and its guid.
 */
using System;

namespace Game.Plugins
{
    public abstract class BasePlayer
    {
        public abstract Game.Data.PlayerInfo baseInfo { get; }

        public abstract Guid guid { get; }
    }
}

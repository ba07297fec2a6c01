/*
 * Holds one shared constant, a fixed negative error code value.
 */
using System;

namespace Game.Platform
{
    public static class ChatCfg
    {
        public const Int32 defualtError = -1000111;
    }
}

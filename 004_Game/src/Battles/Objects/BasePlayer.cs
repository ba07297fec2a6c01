/*
 * Adds player creation data to Character, with the player's guid read from that data.
 */
using Game.Battles.Datas;
using System;

namespace Game.Battles.Objects
{
    public abstract class BasePlayer : Character
    {
        public Datas.PlayerBattleAsyncData data;

        public Guid guid
        {
            get
            {
                return data.info.guid;
            }
        }

        public abstract bool isMainPlayer { get; }

        public override bool Create(ObjectBattleAsyncData _data)
        {
            // The cast uses as, so data of another type leaves data null and reading guid then
            // throws.
            data = _data as Datas.PlayerBattleAsyncData;
            if (!base.Create(_data))
                return false;
            return true;
        }

        public override void Destroy()
        {
            base.Destroy();
        }

        public override void Update(FrameTimer ft)
        {
            base.Update(ft);
        }        
    }
}

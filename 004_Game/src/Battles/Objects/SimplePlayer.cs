/*
 * A player that is not the main player: isMainPlayer returns false and Update only runs the base
 * character update.
 */
using Game.Battles.Datas;

namespace Game.Battles.Objects
{
    public class SimplePlayer : BasePlayer
    {
        public SimplePlayer()
        {
        }

        public override bool isMainPlayer
        {
            get
            {
                return false;
            }
        }
        
        public override void Update(FrameTimer ft)
        {
            base.Update(ft);
           
        }
    }
}

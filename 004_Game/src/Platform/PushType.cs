/*
 * The kinds of local notification NotifiSDKMgr schedules.
 */
namespace Game.Platform
{
    public enum PushType
    {
    }
}

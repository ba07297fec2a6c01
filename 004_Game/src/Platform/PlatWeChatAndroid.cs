/*
 * An Android platform that adds nothing of its own to PlatAndroidBase.
 */
namespace Game.Platform
{
    public class PlatWeChatAndroid : PlatAndroidBase
    {
        public PlatWeChatAndroid()
        {
        }
    }
}

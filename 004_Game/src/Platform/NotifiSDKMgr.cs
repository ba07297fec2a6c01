/*
 * Lazily creates and caches the notification SDK for the running platform: the Android notifier on
 * Android and the PC notifier everywhere else. Start and SpecialPush are the entry points, and
 * neither schedules anything.
 */
using System;

namespace Game.Platform
{
    public class NotifiSDKMgr : Singleton<NotifiSDKMgr>
    {
        private INotifiSDK notisdk;

        public NotifiSDKMgr()
        {
        }

        public INotifiSDK GetNotifiSDK
        {
            get
            {
                if (notisdk != null)
                {
                    return notisdk;
                }
                // An Android notifier is built first and replaced on any non-Android platform, so
                // the cached instance always matches the current runtime.
                notisdk = new AndroidNotifiSDK();
                if (UnityEngine.Application.platform != UnityEngine.RuntimePlatform.Android)
                {
                    notisdk = new PCNotifiSDK();
                }
                return notisdk;
            }
        }

        public void Start()
        {
            SpecialPush();
        }

        public void SpecialPush()
        {
        }

        private void AddNotifiById(PushType type, DateTime time)
        {
            if (GetNotifiSDK == null)
            {
                return;
            }
        }
    }
}

/*
 * Provides a notification SDK for non-Android platforms that only logs. Add writes the message and
 * fire date to the Unity log and reports success, and Clear only logs.
 */
using System;
using System.Collections.Generic;  //这个所在的Assembly:mscorlib.dll

namespace Game.Platform
{
    public class PCNotifiSDK : INotifiSDK
    {

        private PCNotifiSDK notifier;
        public PCNotifiSDK()
        {
        }


        public PCNotifiSDK Notifier 
        {
            get
            {
                // The first read creates a separate PCNotifiSDK and caches it; later reads return
                // that same cached instance.
                if (notifier != null)
                {
                    return notifier;
                }
                else
                {
                    notifier = new PCNotifiSDK(); 
                    return notifier;
                }
            }
             
        }
         
        //重写添加通知 
        public bool Add(string alterBody, DateTime fireDate)
        {
            UnityEngine.Debug.Log("PC Add local notification, fire date: " + fireDate + ".msg:" + alterBody);
            // Reports success without scheduling anything, so callers cannot tell that no
            // notification will fire.
            return true; 
        }

        public void Clear()
        {
            UnityEngine.Debug.Log("PC PCNotifiSDK clear");
        }
    }

}

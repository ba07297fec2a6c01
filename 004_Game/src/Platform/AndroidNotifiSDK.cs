/*
 * Schedules and clears local notifications through a static Java notifier class, passing the
 * current Unity activity with every call. The class is looked up lazily through
 * AndroidMgr.GetAndroidClass, and each method catches and logs Java exceptions instead of
 * throwing.
 */
using UnityEngine;
using System;
namespace Game.Platform
{
    public class AndroidNotifiSDK : INotifiSDK
    {
        AndroidJavaClass notifier;
        /// <summary>
        /// Caches only a non-null lookup, so a missing class is looked up again on each access.
        /// </summary>
        public AndroidJavaClass Notifier
        {
            get
            {
                if (notifier != null)
                    return notifier;
                notifier = AndroidMgr.singleton.GetAndroidClass("com.example.depushnotifi.Notifier");
                return notifier;
            }
        }
        public bool Add(string alterBody, DateTime fireDate)
        {
            AndroidJavaClass notifierp = Notifier;
            if (notifierp != null)
            {
                try
                {
                    // The delay is fireDate minus now in whole seconds, truncated toward zero:
                    // 90.7 seconds ahead becomes 90, and a past date gives a negative delay.
                    if (notifierp.CallStatic<bool>("registerLocalNotification", AndroidMgr.singleton.GetUnityPlayer(), (long)(fireDate - DateTime.Now).TotalSeconds,
                        alterBody))
                        Debug.Log("Add local notification, fire date: " + fireDate + ".msg:" + alterBody);
                    else
                    {
                        Debug.Log("Add local notification error. msg:" + alterBody);
                    }
                }
                catch (Exception ex)
                {
                    Debug.Log("NotifiSDKInfo.Add error!" + ex);
                }
            }
            // Every path returns true; whether registration worked shows only in the log.
            return true;
        }
        void ClearLocalNotifications()
        {
            AndroidJavaClass notifierp = Notifier;
            try
            {

                if (notifierp != null)
                    notifierp.CallStatic("clearLocalNotifications", AndroidMgr.singleton.GetUnityPlayer());
            }
            catch (Exception ex)
            {
                Debug.Log("NotifiSDKInfo.ClearLocalNotifications error!" + ex);
            }
        }
        void CancelAllLocalNotifications()
        {
            AndroidJavaClass notifierp = Notifier;
            try
            {
                if (notifierp != null)
                    notifierp.CallStatic("cancelAllLocalNotifications", AndroidMgr.singleton.GetUnityPlayer());
            }
            catch (Exception ex)
            {
                Debug.Log("NotifiSDKInfo.CancelAllLocalNotifications error!" + ex);
            }
        }
        /// <summary>
        /// Clears first, then cancels; each step catches its own exception, so a failure in the
        /// first doesn't stop the second.
        /// </summary>
        public void Clear()
        {
            ClearLocalNotifications();
            CancelAllLocalNotifications();
        }
    }
}

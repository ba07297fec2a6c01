using System;


namespace Game.Platform
{
    public interface INotifiSDK
    {


        /// <summary>
        /// 添加通用通知
        /// </summary>
        /// <returns></returns>
        bool Add(string alterBody, DateTime fireDate);

        /// <summary>
        /// 切换账户时清空
        /// </summary>
        void Clear();
    }
}

using UnityEngine;

namespace Game
{
    public enum ResourceType
    {
        /// <summary>
        /// 游戏资源统一基类  服务器提供
        /// </summary>
        ResourceType_Resource, 
        /// <summary>
        /// Unity AssetBundle 子类型
        /// </summary>
        ResourceType_AssetBundle,
    }
}

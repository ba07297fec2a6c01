/*
 * Declares an empty class; any members it has come from its base, Game.Singleton<VideoMgr>.
 */
using UnityEngine;

namespace Game.Platform
{
    public class VideoMgr : Game.Singleton<VideoMgr>
    {

    }
}

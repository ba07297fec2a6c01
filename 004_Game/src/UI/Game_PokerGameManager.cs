/*
 * Declares three UI enums: depth bounds 100, 5000 and 10000, depth categories, and numbered day
 * and night phase states starting at one.
 */
using UnityEngine;
using Game.Platform;
using Game;

namespace Game.UI
{
    public enum DepthLimit
    {
        Min = 100,
        Top = 5000,
        Max = 10000,
    }

    public enum DepthType
    {
        Fix,
        Normal,
        Top,
    }

    public enum DayNight_Type
    {
        DayNight_ToNight = 1,
        DayNight_InNight = 2,
        DayNight_ToDay = 3,
        DayNight_StartTalk = 4,
        DayNight_Win = 5,
        DayNight_Lose = 6,
    }
}

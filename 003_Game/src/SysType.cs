/*
 * Client operating systems, numbered by declaration order: PC 0, Android 1, IOS 2.
 */
namespace Game
{
    public enum SysType
    {
        PC,
        Android,
        IOS,
    }
}

/*
 * Number helpers for the screens: toSpaceString gives a byte count as B, KB or MB.
 */
namespace Game
{
    public static class MathHalp
    {
        public static string toSpaceString(long size)
        {
            if (size < 1024)
                return size + "B";
            if (size < 1024 * 1024)
                return (size / 1024f).ToString("0.0") + "KB";
            return (size / (1024f * 1024f)).ToString("0.0") + "MB";
        }
    }
}

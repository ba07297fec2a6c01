/*
 * The client's shared random numbers.
 */
namespace Game
{
    public static class BaseRandom
    {
        static readonly System.Random sRandom = new System.Random();

        // A number from min up to, but not including, max.
        public static int Next(int min, int max)
        {
            return sRandom.Next(min, max);
        }
    }
}

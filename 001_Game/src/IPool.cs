/*
 * The two pool shapes: IArrayPool hands out arrays of one fixed length, IPool single objects.
 * Pop gives an item to use, Push gives it back for reuse.
 */
namespace Game
{
    public interface IArrayPool<T>
    {
        T[] Pop();
        void Push(T[] array);
    }

    public interface IPool<T>
    {
        T Pop();
        void Push(T value);
    }
}

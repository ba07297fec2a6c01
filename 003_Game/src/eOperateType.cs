/*
 * Two operations, numbered by declaration order: Create is 0 and Login is 1.
 */
namespace Game
{
    public enum eOperateType
    {
        Create,
        Login,
    }
}

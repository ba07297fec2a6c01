/*
 * Item categories are numbered from 1, so the default value 0 names no category.
 */
namespace Game
{
    public enum GameItemType
    {
        Gift = 1,               // 礼物

        MengYan = 2,            // 萌颜
        
        Item = 3,               // 道具

    }
}

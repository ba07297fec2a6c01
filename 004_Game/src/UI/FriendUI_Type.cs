/*
 * Enumerates four friend screen modes with explicit values zero through three.
 */
namespace Game.UI
{
    public enum FriendUI_Type
    {
        MyFriend  = 0,
        ApplyFriend = 1,
        SearchFriend = 2,
        InviteFriend = 3,

    }
}

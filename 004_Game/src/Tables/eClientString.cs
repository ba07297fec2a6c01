/*
 * Ids of the string table rows the streamer list shows.
 */
namespace Game.Tables
{
    public enum eClientString
    {
        text_32000 = 32000,
        text_32001,
        text_32002,
        text_32003,
        text_32004,
        text_32005,
        text_32006,
        text_32007,
    }
}

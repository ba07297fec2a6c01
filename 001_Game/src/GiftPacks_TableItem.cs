/*
 * A row of the gift pack table: the pack (packid) a player can take once time seconds have passed
 * since the last one.
 */
namespace Game
{
    public class GiftPacks_TableItem : _TableItem
    {
        public int id;
        public int time;
        public int packid;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "time", "time");
            fields.addField(this, "packid", "packid");
        }
    }
}

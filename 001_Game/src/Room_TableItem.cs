/*
 * A row of the room table: Room_Table keeps the rooms by their ids.
 */
namespace Game
{
    public class Room_TableItem : _TableItem
    {
        public int id;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
        }
    }
}

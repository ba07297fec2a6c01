/*
 * A row of the area title table: areas are listed in groups by titleOrder.
 */
namespace Game
{
    public class Area_s_Item : _TableItem
    {
        public int id;
        public int titleOrder;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "titleOrder", "titleOrder");
        }
    }
}

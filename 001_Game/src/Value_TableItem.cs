/*
 * A row of the values table: a setting's text by id, which Value_Table parses.
 */
namespace Game
{
    public class Value_TableItem : _TableItem
    {
        public int id;
        public string value;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "value", "value");
        }
    }
}

/*
 * A row of the gift name table: a gift's name in the current language.
 */
namespace Game
{
    public class Gift_s_TableItem : _TableItem
    {
        public int id;
        public string name;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "name", "name");
        }
    }
}

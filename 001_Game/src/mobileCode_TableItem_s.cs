/*
 * A row of the mobile code table: a country's dialling code and name.
 */
namespace Game
{
    public class mobileCode_TableItem_s : _TableItem
    {
        public int id;
        public string code;
        public string name;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "code", "code");
            fields.addField(this, "name", "name");
        }
    }
}

/*
 * Holds one wolf talk table row; CollectFields pairs each of its five fields with the column of
 * the same name, registering icon before number and role.
 */
namespace Game
{
    public class WolfTalk_TableItem : _TableItem
    {
        public int id;
        public int textid;
        public int number;
        public int role;
        public string icon;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "textid", "textid");
            fields.addField(this, "icon", "icon");
            fields.addField(this, "number", "number");
            fields.addField(this, "role", "role");
        }
    }
}

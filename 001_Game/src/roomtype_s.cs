/*
 * Holds one room type table row of six fields; CollectFields pairs each field with the column of
 * the same name, in declaration order.
 */
namespace Game
{
    public class roomtype_s : _TableItem
    {
        public int id;
        public string name;
        public string tip;
        public string des;
        public int level;
        public string img;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "name", "name");
            fields.addField(this, "tip", "tip");
            fields.addField(this, "des", "des");
            fields.addField(this, "level", "level");
            fields.addField(this, "img", "img");
        }
    }
}

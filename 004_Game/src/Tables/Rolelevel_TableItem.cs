/*
 * A row of the level table: the wins a level needs to rise and the string id of its title.
 */
namespace Game
{
    public class Rolelevel_TableItem : _TableItem
    {
        public int id;
        public int victory;
        public int nameid;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "victory", "victory");
            fields.addField(this, "nameid", "nameid");
        }
    }
}

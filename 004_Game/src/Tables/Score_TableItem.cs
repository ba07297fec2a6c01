/*
 * A row of the score table, known by its id.
 */
namespace Game.Tables
{
    public class Score_TableItem : _TableItem
    {
        public int id;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
        }
    }
}

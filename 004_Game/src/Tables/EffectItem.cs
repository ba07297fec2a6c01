/*
 * A row of the effect table: the effect's resource path.
 */
namespace Game.Tables
{
    public class EffectItem : _TableItem
    {
        public int id;
        public string effect;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "id", "id");
            fields.addField(this, "effect", "effect");
        }
    }
}

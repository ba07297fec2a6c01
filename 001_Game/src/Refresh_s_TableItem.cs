/*
 * Holds one row with an ID and a name, read from the columns ID and name.
 */
namespace Game
{
    public class Refresh_s_TableItem : _TableItem
    {
        public int m_id;
        public string m_name;

        public override void CollectFields(FieldPairTable fields)
        {
            fields.addField(this, "m_id", "ID");
            fields.addField(this, "m_name", "name");
        }
    }
}

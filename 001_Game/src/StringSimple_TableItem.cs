/*
 * A row type that binds the id and value columns to m_id and m_value.
 */
namespace Game
{
	public class StringSimple_TableItem : _TableItem
	{
		public int m_id;
		public string m_value;

		public 	StringSimple_TableItem(){}

		public override void CollectFields(FieldPairTable fields)
		{
			fields.addField(this, "m_id", "id");
			fields.addField(this, "m_value", "value");
		}
	}
}

/*
 * A string row: id and value plus a color id, bound to m_id, m_value and m_colorid.
 */
namespace Game
{
	public class String_TableItem : _TableItem
	{
		public int m_id;
		public string m_value;
		public int m_colorid;

		public 	String_TableItem(){}

		public override void CollectFields(FieldPairTable fields)
		{
			fields.addField(this, "m_id", "id");
			fields.addField(this, "m_value", "value");
			fields.addField(this, "m_colorid", "colorid");
		}
	}
}

/*
 * A row type that binds the id and color columns to m_id and m_color.
 */
namespace Game
{
	public class Color_TableItem : _TableItem
	{
		public int m_id;
		public string m_color;

		public 	Color_TableItem(){}

		public override void CollectFields(FieldPairTable fields)
		{
			fields.addField(this, "m_id", "id");
			fields.addField(this, "m_color", "color");
		}
	}
}

/*
 * A row type for gifts. It binds the id, price, charm, type and path columns to fields of the same
 * names.
 */
namespace Game
{
	public class Gift_TableItem : _TableItem
	{
		public int id;
		public int price;
		public int charm;
		public int type;
		public string path;

		public 	Gift_TableItem(){}

		public override void CollectFields(FieldPairTable fields)
		{
			fields.addField(this, "id", "id");
			fields.addField(this, "price", "price");
			fields.addField(this, "charm", "charm");
			fields.addField(this, "type", "type");
			fields.addField(this, "path", "path");
		}
	}
}

/*
 * A platform row. It binds the id, debug flag, update, language and verify strings, and the
 * platform type to columns of the same names.
 */
namespace Game
{
	public class Platform_TableItem : _TableItem
	{
		public int id;
		public int debug;
		public string update_url;
		public string language_path;
		public string verify_url;
		public int plat_type;

		public 	Platform_TableItem(){}

		public override void CollectFields(FieldPairTable fields)
		{
			fields.addField(this, "id", "id");
			fields.addField(this, "debug", "debug");
			fields.addField(this, "update_url", "update_url");
			fields.addField(this, "language_path", "language_path");
			fields.addField(this, "verify_url", "verify_url");
			fields.addField(this, "plat_type", "plat_type");
		}
	}
}

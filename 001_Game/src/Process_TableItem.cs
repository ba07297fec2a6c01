/*
 * A process step row with an id, a float time, a sound id and a text id.
 */
namespace Game
{
	public class Process_TableItem : _TableItem
	{
		public int id;
		public float time;
		public int soundid;
		public int text;

		public 	Process_TableItem(){}

		public override void CollectFields(FieldPairTable fields)
		{
			fields.addField(this, "id", "id");
			fields.addField(this, "time", "time");
			fields.addField(this, "soundid", "soundid");
			fields.addField(this, "text", "text");
		}
	}
}

/*
 * A refresh schedule row. Year, month, day, hour, minute, second and loop_time come from the short
 * columns y, m, d, h, mn, s and cycle.
 */
namespace Game
{
	public class Refresh_TableItem : _TableItem
	{
		public int ID;
		public int year;
		public int month;
		public int day;
		public int hour;
		public int minute;
        public int second;
        public int loop_time; 

		public 	Refresh_TableItem(){}

		public override void CollectFields(FieldPairTable fields)
		{
			fields.addField(this, "ID", "ID");
			fields.addField(this, "year", "y");
			fields.addField(this, "month", "m");
			fields.addField(this, "day", "d");
			fields.addField(this, "hour", "h");
			fields.addField(this, "minute", "mn");
            fields.addField(this, "second", "s");
            fields.addField(this, "loop_time", "cycle"); 
		}
	}
}

/*
 * A timed event row with type, loop interval, keep time, a dependency id and eight parameters p1
 * to p8. GetRunDatetime turns the first six parameters into a date and time.
 */
using System;

namespace Game
{
	public class Period_TableItem : _TableItem
	{
		public int id;
		public int type;
		public int _LoopEventInterval;
		public int _KeepTime;
		public int depend_id;
		public int[] _v = new int[8];

		public 	Period_TableItem(){}

		public override void CollectFields(FieldPairTable fields)
		{
			fields.addField(this, "id", "id");
			fields.addField(this, "type", "type");
			fields.addField(this, "_LoopEventInterval", "loop");
			fields.addField(this, "_KeepTime", "time");
			fields.addField(this, "depend_id", "yilaiid");
			fields.addArrayFileds(this, "_v", new string[]{"p1", "p2", "p3", "p4", "p5", "p6", "p7", "p8"});
		}


		public DateTime GetRunDatetime()
		{
			if (type == 0)
			{
				int year = _v[0];
				int month = _v[1];
				int day = _v[2];
				int hour = _v[3];
				int minute = _v[4];
				int second = _v[5];
				DateTime datetime = DateTime.Now;
				// A -1 year, month or day takes today's value; hour, minute and second are used as
				// given. Example: {-1,-1,-1,20,0,0} gives today at 20:00:00. An invalid
				// combination throws ArgumentOutOfRangeException. Any type other than 0 returns
				// the current time.
				return new DateTime(year == -1 ? datetime.Year : year, month == -1 ? datetime.Month : month, day == -1 ? datetime.Day : day, hour, minute, second);
			}
			return DateTime.Now;
		}
	}
}

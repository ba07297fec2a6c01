/*
 * Measures elapsed milliseconds with Environment.TickCount and logs an operation only when it runs
 * longer than a threshold, which is 100 ms by default. An instance starts its clock in the
 * constructor and reports on Dispose, so it fits a using block. The static begin, end and writelog
 * helpers do the same with a start value that the caller keeps.
 */
using System;
namespace Game
{
	public class TestSpeed : IDisposable
	{
		private int start;

		private int MaxSpeed;

		private string Name;

		private static ILog sLog;

		/// <summary>
		/// On the first read with nothing assigned, this falls back to MyLog._log; assigning a
		/// value sends all timing output elsewhere.
		/// </summary>
		public static ILog log
		{
			get
			{
				if (TestSpeed.sLog == null)
				{
					TestSpeed.sLog = MyLog._log;
				}
				return TestSpeed.sLog;
			}
			set
			{
				TestSpeed.sLog = value;
			}
		}

		public TestSpeed(string name) : this(name, 100)
		{
		}

		public TestSpeed(string name, int max_speed)
		{
			this.Name = name;
			this.MaxSpeed = max_speed;
			this.start = Environment.TickCount;
		}

		public void Dispose()
		{
			int tickCount = Environment.TickCount;
			// The test is strictly greater, so with the default 100 a run of 100 ms stays silent
			// and a run of 101 ms is logged.
			if (tickCount - this.start > this.MaxSpeed)
			{
				TestSpeed.log.Log("test speed {0} use time:{1}", this.Name, tickCount - this.start);
			}
		}

		public static int begin()
		{
			return Environment.TickCount;
		}

		public static bool end(int start, int max_speed = 100)
		{
			int tickCount = Environment.TickCount;
			return tickCount - start > max_speed;
		}

		public static void writelog(int start, string name)
		{
			TestSpeed.log.Log("test speed {0} use time:{1}", name, Environment.TickCount - start);
		}

		public static void end(string name, int start, int max_speed = 100)
		{
			int tickCount = Environment.TickCount;
			if (tickCount - start > max_speed)
			{
				TestSpeed.log.Log("test speed {0} use time:{1}", name, tickCount - start);
			}
		}
	}
}

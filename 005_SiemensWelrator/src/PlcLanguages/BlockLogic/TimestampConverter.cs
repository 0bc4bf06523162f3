using System;
using System.Runtime.CompilerServices;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
	/// <summary>
	/// Converts between S7 classic timestamps, time ids and .Net DateTime.
	/// </summary>
	internal static class TimestampConverter
	{
		/// <summary>
		/// Non-UTC times, including Unspecified, are treated as local and shifted to UTC before
		/// packing.
		/// </summary>
		public static Int64 DateTimeToTimeId(DateTime time)
		{
			byte[] cTime = DateTimeToClassicTime( time);
			return ClassicTimeToTimeId( cTime, time.Kind != DateTimeKind.Utc);
		}

		/// <summary>
		/// The id puts the day count in the upper bytes and the milliseconds in the lower four, so
		/// ids sort by date and then by time.
		/// </summary>
		public static Int64 ClassicTimeToTimeId(byte[] classicTime, bool isLocalTime)
		{
			if( classicTime == null || classicTime.Length != 6)
				throw new ArgumentException( "Classic time is expected to be a byte[6]", "classicTime");

			// A local stamp is converted to UTC and repacked, so the id always encodes UTC.
			if( isLocalTime )
			{
				DateTime lcTime = ClassicTimeToDateTime(classicTime, true);
				classicTime = DateTimeToClassicTime(lcTime);
			}

			Int64 tid = (((Int64)classicTime[5]) << 40)	// yearMsb
				+  (((Int64)classicTime[4]) << 32)	// yearLsb
				+  (((Int64)classicTime[3]) << 24)	// msecMsb
				+  (((Int64)classicTime[2]) << 16)	// msec
				+  (((Int64)classicTime[1]) << 8)	// msec
				+    classicTime[0];				// msecLsb

			return tid;
		}

		/// <summary>
		/// Bytes 0 to 3 hold milliseconds since midnight, most significant first; bytes 4 and 5
		/// hold days since 1984-01-01, most significant first. Example: 1984-01-02 00:00:01.500
		/// gives quanta 1500 and day 1.
		/// </summary>
		public static byte[] DateTimeToClassicTime(DateTime time)
		{
			byte[] bytes = new byte[6];
			uint totalDays;
			// The status result is ignored; years before 1984 leave the day count at zero, and
			// counts above 65535 lose their high bits.
			YearMonthDay2Days(out totalDays,
			             1984, time.Year, time.Month, time.Day);
			UInt64 quatum = (UInt64)(time.Hour * 3600000
				+ time.Minute * 60000 + time.Second * 1000 + time.Millisecond);

			bytes[0] = (byte)((quatum & 0xff000000) >> 24);
			bytes[1] = (byte)((quatum & 0x00ff0000) >> 16);
			bytes[2] = (byte)((quatum & 0x0000ff00) >> 8);
			bytes[3] = (byte)(quatum & 0x000000ff);
			bytes[4] = (byte)((totalDays & 0x0000ff00) >> 8);
			bytes[5] = (byte)(totalDays & 0x000000ff);
			return bytes;
		}

		/// <summary>
		/// Converts S7 time to .Net DateTime
		/// </summary>
		/// <param name="ttimestamp">the time to convert</param>
		/// <param name="isLocalTime">indicated if time is saved as local or utc time</param>
		/// <returns></returns>
		public static DateTime ClassicTimeToDateTime(byte[] ttimestamp, bool isLocalTime)
		{
			if (ttimestamp == null) throw new ArgumentNullException("ttimestamp");

			TimeStruct timeRec = new TimeStruct(); // SC time

			// convert the day number of timestamp into date
			int day = (ttimestamp[4] << 8) + ttimestamp[5];
			int year = 0;
			int month = 0;
			int dayOfMonth = 0;
			Days2YearMonthDay(day, 1984, ref year, ref month, ref dayOfMonth);
			// Days that do not map to a valid month and day fall back to this fixed UTC stamp
			// instead of throwing.
			if( month < 1 || month > 12 || dayOfMonth < 1 || dayOfMonth > 31)
			{
				return new DateTime( 1989, 12, 31, 23, 59, 59, DateTimeKind.Utc);
			}
			else
			{
				timeRec.tm_year = year;
				timeRec.tm_month = month;
				timeRec.tm_day = dayOfMonth;
			}

			// convert the quanta into time
			UInt64 quanta = ((UInt64)ttimestamp[0] << 24) + ((UInt64)ttimestamp[1] << 16)
				+ ((UInt64)ttimestamp[2] << 8) + ttimestamp[3];
			// Millisecond values of a full day or more get the same fallback stamp.
			if( quanta >= MaxMilliSecondsSinceMidnight )
			{
				return new DateTime( 1989, 12, 31, 23, 59, 59, DateTimeKind.Utc);
			}
			UInt64 seconds = quanta / 1000;

			UInt64 msec = quanta - seconds * 1000;

			timeRec.tm_second = (int)(seconds % 60);
			seconds /= 60;
			timeRec.tm_minute = (int)(seconds % 60);
			timeRec.tm_hour = (int)(seconds / 60);

			if( isLocalTime)
			{
				DateTime localTime = new DateTime( timeRec.tm_year, timeRec.tm_month, timeRec.tm_day,
					timeRec.tm_hour, timeRec.tm_minute, timeRec.tm_second, (int)msec, DateTimeKind.Local);
				return localTime.ToUniversalTime();
			}
			
			return new DateTime( timeRec.tm_year, timeRec.tm_month, timeRec.tm_day,
				                 timeRec.tm_hour, timeRec.tm_minute, timeRec.tm_second, (int)msec, DateTimeKind.Utc);
		}

		/// <summary>
		/// February is overwritten in a per-call copy for leap years; the trailing 365 stops the
		/// month loop. The shared array is never changed.
		/// </summary>
		static readonly int[] s_DaysInMonth = {31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31, 365};

		static readonly int[] s_DaysBeforeMonth = { 0, 31, 59, 90, 120,
													151, 181, 212, 243, 273,
													304, 334, 365 };

		private const UInt64 MaxMilliSecondsSinceMidnight = 1000*3600*24;

		private static void Days2YearMonthDay(int totalDays, int baseYear,
			ref int year, ref int month, ref int day)
		{
			// First guess of the year; leap days can push it one year too far, which the following
			// check corrects.
			year = baseYear + totalDays/365;

			int prevYearDays = (int)PrevYearDays(year, baseYear);

			// wegen Schaltjahre kann prevYearDays
			// auch 1 groesser sein als es sein darf
			// im Falle einer dekade von Schaltjaheren
			if (prevYearDays > totalDays)
			{
				year -= 1;
				prevYearDays = (int)PrevYearDays(year, baseYear);
			}

			totalDays -= prevYearDays;

			int[] daysInMonth = (int[])s_DaysInMonth.Clone();
			if (IsLeap(year))
				daysInMonth[1] = 29;
			else
				daysInMonth[1] = 28;

			// Subtracts month lengths until the remainder fits; month ends zero-based and is then
			// made one-based.
			for (month = 0; totalDays >= daysInMonth[month];
				totalDays -= daysInMonth[month], month ++)
				;
			month ++; day = totalDays + 1;
		}

		/// <summary>
		/// Returns 0 on success, 1 for a year before the base, 2 for a bad month, 3 for a bad day.
		/// </summary>
		private static UInt32 YearMonthDay2Days(out UInt32 totalDays,
		                                             Int32 baseYear, Int32 year, Int32 month, Int32 day)
		{
			totalDays = 0;

			// detect leap year i.e. 366 days
			bool isLeapYear = IsLeap(year);  
			int[] daysInMonth = (int[])s_DaysInMonth.Clone();
			if( isLeapYear )
				daysInMonth[1] = 29; //import for latter calculations
			else
				daysInMonth[1] = 28;
		
			if (year < baseYear ) return 1;

			month--;
			if (month<0 || month>11) return 2;

			if (day<1 || day>daysInMonth[month]) return 3;
			day--;

			totalDays  = PrevYearDays(year, baseYear);
			totalDays += (uint)s_DaysBeforeMonth[month];

			// if on Leap Year and March or later
			if (month > 1 & isLeapYear)
				totalDays++;

			totalDays += (uint)day;

			return 0;
		}


		/// <summary>
		/// Days from the start of baseYear to the start of year. Example: base 1984, year 1986
		/// gives 730 plus 1 leap day, so 731.
		/// </summary>
		private static UInt32 PrevYearDays(int year, int baseYear)
		{
			// Bemerkung: wir addieren nicht die Schaltjahre, nicht InclusivesEndjahr 

			// Tage der letzten vollen Schaltjahrdekade
			int firstLeap = (4 - ((baseYear-1)%4 + 1)) + baseYear;

			// Erstes und letztes Jahrhundertschaltjahr
			int firstCenturyLeap = (100 - ((baseYear-1)%100 + 1)) + baseYear;
			uint days = (uint)((year-baseYear)*365);

			uint leapDays;
			if (year <= firstLeap)
				leapDays = 0;
			else
			{
				leapDays = (uint)((year - firstLeap - 1)/4 + 1);

				// Century years not divisible by 400 are not leap years, so their counted day is
				// taken back.
				for (int jahr = firstCenturyLeap; jahr < year; jahr += 100)
					if ((jahr % 400) != 0)
						leapDays--;
			}

			return days + leapDays;
		}


		private static bool IsLeap(int year)
		{
			bool leap = false;
			if (year % 4 == 0)
			{
				leap = true;

				if (year % 100 == 0 && year % 400 != 0)
					leap = false;
			}

			return leap;
		}

		private struct TimeStruct
		{
			public int tm_year;
			public int tm_month;
			public int tm_day;
			public int tm_hour;
			public int tm_minute;
			public int tm_second;
		}
	}
}

using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Conversion routines to convert between <see cref="DateTime"/> and calendar timestamps.
    /// </summary>
    [PublicUse]
    public static class IecplTimestampUtilities
    {
        /// <summary>
        /// Converts a <see cref="DateTime"/> to MMS timestamp.
        /// </summary>
        /// <remarks> According to MMS specification the range for time of day  is inclusive of zero to 86400000. As some of the PLC types do not support value 86400000 milliseconds since midnight, we have an implementation too where the timestamps can have range of validity from Midnight, 1.1.1990 to 11:17:10, 01.01.2006.
        /// Similarly, for date ranging from 1.1.1984 to 5.6.2162 is inclusive for some of the PLC types and does not include 5.6.2162 for some other PLC types.</remarks>
        /// <param name="time">The <see cref="DateTime"/> structure containing a date and time value that shall be converted.</param>
        /// <returns>An array of bytes containing the corresponding timestamp.</returns>
        public static byte[] DateTimeToMMS( DateTime time )
        {
            // The six bytes are four big-endian bytes of milliseconds since midnight followed by
            // two big-endian bytes of days since 1.1.1984.
            byte[] timestamp = new byte[6];
            uint daysSince1984 = 0;
            ulong millisecondsSinceMidnight = 0;

            // The status code is ignored; on an invalid date daysSince1984 stays zero, so the
            // timestamp encodes 1.1.1984.
            YearMonthDay2Days( out daysSince1984, 1984, time.Year, time.Month, time.Day );

            // Each product fits in int, since 23*3600000 is about 82.8 million, so the casts to
            // ulong come after the multiplication without overflow.
            millisecondsSinceMidnight = 
                ((ulong)(time.Hour * 60 * 60 * 1000)) +
                ((ulong)(time.Minute * 60 * 1000)) +
                ((ulong)(time.Second * 1000)) +
                (ulong)time.Millisecond;

            timestamp[0] = (byte)((millisecondsSinceMidnight & 0xFF000000) >> 24);
            timestamp[1] = (byte)((millisecondsSinceMidnight & 0x00FF0000) >> 16);
            timestamp[2] = (byte)((millisecondsSinceMidnight & 0x0000FF00) >> 8);
            timestamp[3] = (byte)((millisecondsSinceMidnight & 0x000000FF) >> 0);
            // Only the low 16 bits of the day count are kept, so dates more than 65535 days after
            // 1.1.1984 wrap around.
            timestamp[4] = (byte)((daysSince1984 & 0x0000FF00) >> 8);
            timestamp[5] = (byte)((daysSince1984 & 0x000000FF) >> 0);

            return timestamp;
        }

        /// <summary>
        /// Converts an MMS timestamp to <see cref="DateTime"/>.
        /// </summary>
        /// <param name="ttimestamp">An array of bytes containing the MMS-timestamp.</param>
        /// <param name="isLocalTime">'True' to indicate local time, 'False' to indicate UTC.</param>
        /// <remarks> According to MMS specification the range for time of day  is inclusive of zero to 86400000. As some of the PLC types do not support value 86400000 milliseconds since midnight, we have an implementation too where the timestamps can have range of validity from Midnight, 1.1.1990 to 11:17:10, 01.01.2006.
        /// Similarly, for date ranging from 1.1.1984 to 5.6.2162 is inclusive for some of the PLC types and does not include 5.6.2162 for some other PLC types.</remarks>
        /// <returns>The corresponding <see cref="DateTime"/> to the passed timestamp.</returns>
        public static DateTime MMSToDateTime( byte[] ttimestamp, bool isLocalTime )
        {
            if( ttimestamp == null )
            {
                throw new ArgumentNullException( "ttimestamp" );
            }

            TimeStruct mmstimestamp = new TimeStruct();
            ulong millisecondsTime;
            ulong remain;
            ulong milliseconds;
            // The day number is big-endian in bytes 4 and 5, for example 0x01 0x6D gives 365,
            // which decodes to 1.1.1985.
            int daynr = (ttimestamp[4] << 8) + ttimestamp[5];
            int year = 0, month = 0, day = 0;

            Days2YearMonthDay( daynr, 1984, ref year, ref month, ref day );

            // An out-of-range decoded date yields a fixed UTC sentinel of 31.12.1989 23:59:59
            // rather than throwing.
            if( month < 1 || month > 12 || day < 1 || day > 31 )
            {
                return new DateTime( 1989, 12, 31, 23, 59, 59, DateTimeKind.Utc );
            }

            //Assigning Date
            mmstimestamp.tm_year = year;
            mmstimestamp.tm_month = month;
            mmstimestamp.tm_day = day;

            //Assinging Time.
            millisecondsTime = ((ulong)ttimestamp[0] << 24) + ((ulong)ttimestamp[1] << 16) + ((ulong)ttimestamp[2] << 8) + ttimestamp[3];
            // 86400000 itself is rejected here, so the accepted time of day is 0 to 86399999
            // milliseconds.
            if( millisecondsTime >= MaxMilliSecondsSinceMidnight )
            {
                return new DateTime( 1989, 12, 31, 23, 59, 59, DateTimeKind.Utc );
            }
            // Example: 3723004 ms gives remain 3723 seconds, milliseconds 4, then 3 seconds, 2
            // minutes and 1 hour.
            remain = millisecondsTime / 1000;

            milliseconds = millisecondsTime - (remain * 1000);

            mmstimestamp.tm_second = (int)(remain % 60L);
            remain /= 60;

            mmstimestamp.tm_minute = (int)(remain % 60L);
            mmstimestamp.tm_hour = (int)(remain / 60L);

            if( isLocalTime )
            {
                // Return Time as Local DateTime 
                DateTime localTime = new DateTime( mmstimestamp.tm_year, mmstimestamp.tm_month, mmstimestamp.tm_day, mmstimestamp.tm_hour,
                    mmstimestamp.tm_minute, mmstimestamp.tm_second, (int)milliseconds, DateTimeKind.Local );
                // A local-time input is still returned as a UTC DateTime, so both branches produce
                // DateTimeKind.Utc.
                return localTime.ToUniversalTime();
            }

            // return Time a UTC
            return new DateTime( mmstimestamp.tm_year, mmstimestamp.tm_month, mmstimestamp.tm_day, mmstimestamp.tm_hour,
                    mmstimestamp.tm_minute, mmstimestamp.tm_second, (int)milliseconds, DateTimeKind.Utc );
        }   // MMSToDateTime

        /// <summary>
        /// The 13th entry, 365, stops the month loop in Days2YearMonthDay. Entry 1 is overwritten
        /// with 28 or 29 in a per-call copy on every conversion, so the shared array is never
        /// mutated.
        /// </summary>
        private static int[] DaysInMonth = new int[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31, 365 };
        private static int[] DaysBeforeMonth = new int[] { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };
        private static ulong MaxMilliSecondsSinceMidnight = 86400000;   //24*60*60*1000;

        private struct TimeStruct
        {
            public int tm_year;
            public int tm_month;
            public int tm_day;
            public int tm_hour;
            public int tm_minute;
            public int tm_second;
        };

        // get the calendar data out of the day nr 
        private static void Days2YearMonthDay( int totalDays, int baseYear, ref int year, ref int month, ref int day )
        {
            // This first guess can overshoot by one year once enough leap days have accumulated;
            // the check below steps it back.
            year = baseYear + totalDays / 365;
            int PrevYearDaysTotal = (int)PrevYearDays( year, baseYear );
            if( PrevYearDaysTotal > totalDays )
            {
                year--;
                PrevYearDaysTotal = (int)PrevYearDays( year, baseYear );
            }
            totalDays -= PrevYearDaysTotal;

            // correct the days per month:
            int[] daysInMonth = (int[])DaysInMonth.Clone();
            if( IsLeap( year ) )
            {
                daysInMonth[1] = 29;
            }
            else
            {
                daysInMonth[1] = 28;
            }

            month = 0;
            // daysInMonth[1] must already be set for this year's leap status before this loop
            // runs.
            while( totalDays >= daysInMonth[month] )
            {
                totalDays -= daysInMonth[month];
                month++;
            }

            month++;
            // Days are counted from zero within the year, so a remainder of 0 is day 1.
            day = totalDays + 1;
        }

        // calculate the day nr out of the calendar data 
        private static uint YearMonthDay2Days( out uint totalDays, int baseYear, int year, int month, int day )
        {
            totalDays = 0;
            bool IsLeapYear = IsLeap( year );

            // correct the days per month:
            int[] daysInMonth = (int[])DaysInMonth.Clone();
            if( IsLeapYear )
            {
                daysInMonth[1] = 29;
            }
            else
            {
                daysInMonth[1] = 28;
            }

            // year test:
            if( year < baseYear )
            {
                // Return codes 1, 2 and 3 mean a bad year, month and day; totalDays stays 0 in
                // each case.
                return 1;
            }

            // month test:
            month--;
            if( month < 0 || month > 11 )
            {
                return 2;
            }

            // day test:
            if( day < 1 || day > daysInMonth[month] )
            {
                return 3;
            }
            day--; // because a base day isn't counted

            // calculate now:
            totalDays = PrevYearDays( year, baseYear );
            totalDays += (uint)DaysBeforeMonth[month];
            // DaysBeforeMonth assumes a 28-day February, so from March on a leap year adds one
            // day.
            if( month > 1 ) // not january or february
            {
                if( IsLeapYear )
                {
                    totalDays++;
                }
            }
            totalDays += (uint)day;

            return 0;
        }

        // returns the days since base day for an complete 'year' since begin of 'year'
        private static uint PrevYearDays( int year, int baseYear )
        {
            // For baseYear 1984 this gives base4 = 1984, the first multiple of 4 at or after the
            // base year.
            int base4 = ((baseYear - 1) % 4) + 1; // first 4er position before 'baseYear'
            base4 = 4 - base4 + baseYear; // first 4er position in/after 'baseYear'

            int base100 = ((baseYear - 1) % 100) + 1; // first 100er position before 'baseYear'
            base100 = 100 - base100 + baseYear; // first 100er position in/after 'baseYear'

            uint PrevYearDays = (uint)((year - baseYear) * 365);

            uint LeapDaysPlus;
            if( year > base4 )
            {
                // This counts the multiples of 4 from base4 up to year - 1. For year 1990 and base
                // 1984 it counts 1984 and 1988, giving 2.
                LeapDaysPlus = (uint)(((year - base4 - 1) / 4) + 1);
                // Century years below 'year' that are not divisible by 400 are not leap years, so
                // each one removes a day.
                for( int i = base100; i < year; i += 100 )
                {
                    if( (i % 400) != 0 )
                    {
                        LeapDaysPlus--;
                    }
                }
            }
            else
            {
                // there are no leap days if we are in the range of 1-3 yrs after base year
                LeapDaysPlus = 0;
            }

            PrevYearDays += LeapDaysPlus;

            return PrevYearDays;
        } // PrevYearDays

        private static bool IsLeap( int year )
        {
            bool isLeap = false;

            // test for leap years 
            if( year % 4 == 0 ) 
            
            { 
                isLeap = true;
                if( (year % 100 == 0) && (year % 400 != 0) )
                { 
                    isLeap = false; 
                } else  
                { 
                    isLeap = true; 
                } 
            } 
   
            return isLeap;
        }
    }
}

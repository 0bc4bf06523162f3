namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// A DTL value (date and time long): the year in two bytes, the fields to the second in one byte
    /// each, and the nanoseconds.
    /// </summary>
    public struct S7DateLTime
    {
        public ushort year;
        public byte month;
        public byte day;
        public byte weekday;
        public byte hours;
        public byte minutes;
        public byte seconds;
        public uint nanoseconds;

        /// <summary>The DTL as the PLC holds it (twelve bytes): year (a word), month, day, weekday, hours, minutes, seconds, nanoseconds (a double word), most significant byte first.</summary>
        public byte[] GetBytes()
        {
            return new[] { (byte)(year >> 8), (byte)year, month, day, weekday, hours, minutes, seconds,
                           (byte)(nanoseconds >> 24), (byte)(nanoseconds >> 16), (byte)(nanoseconds >> 8), (byte)nanoseconds };
        }

        /// <summary>
        /// Whether the DTL names a real point of time in its range (1970-01-01 to 2554-12-31, hours below 24, minutes and
        /// seconds below 60, nanoseconds below one second); with checkWeekday the weekday (1 Sunday to 7 Saturday) must
        /// also be the date's.
        /// </summary>
        public bool IsValid(bool checkWeekday)
        {
            if (year < 1970 || year > 2554 || month < 1 || month > 12 || day < 1 || day > System.DateTime.DaysInMonth(year, month)
                || hours > 23 || minutes > 59 || seconds > 59 || nanoseconds > 999999999u)
            {
                return false;
            }
            return !checkWeekday || weekday == (int)new System.DateTime(year, month, day).DayOfWeek + 1;
        }
    }
}

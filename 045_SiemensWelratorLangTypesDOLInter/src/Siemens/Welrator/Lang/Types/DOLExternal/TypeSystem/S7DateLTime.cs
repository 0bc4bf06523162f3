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
    }
}

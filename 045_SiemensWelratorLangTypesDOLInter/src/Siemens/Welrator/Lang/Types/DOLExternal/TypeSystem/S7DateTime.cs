namespace Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem
{
    /// <summary>
    /// A DATE_AND_TIME value as the PLC stores it: eight bytes in stream order, each field one byte.
    /// </summary>
    public struct S7DateTime
    {
        public byte year;
        public byte month;
        public byte day;
        public byte hours;
        public byte minutes;
        public byte seconds;
        public byte msecs;
        public byte ms_wd;

        /// <summary>The DATE_AND_TIME as the PLC holds it (eight BCD bytes, the weekday in the last half byte).</summary>
        public byte[] GetBytes()
        {
            return new[] { year, month, day, hours, minutes, seconds, msecs, ms_wd };
        }
    }
}

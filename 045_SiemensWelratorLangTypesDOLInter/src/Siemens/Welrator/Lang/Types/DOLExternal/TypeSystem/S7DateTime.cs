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
    }
}

namespace Siemens.Welrator.PlcLanguages.IEC
{
    /// <summary>
    /// Limits of the IEC data type USHORT (UINT on the controller): 16 bits, no sign.
    /// </summary>
    public static class USHORTConstants
    {
        /// <summary>
        /// The largest USHORT value, 65535; block attributes use it to mark "no number" (e.g. no transformation DB).
        /// </summary>
        public const ushort C_USHORT_MAX = ushort.MaxValue;
    }
}

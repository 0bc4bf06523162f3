namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    public enum AddressType
    {
        /// <summary>
        /// AdrNull is -1 and AdrEmpty is 2; neither is a real input or output.
        /// </summary>
        AdrNull = -1,
        AdrInput = 0,
        AdrOutput = 1,
        AdrEmpty = 2,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        ADTP_PROFINET = 3,
        ADTP_VENDOR = 4,
        Error = 5,
        INTERNAL = 6,
        Input = 7,
        Inputs = 8,
        Invalid = 9,
        Normal = 10,
        NormalPeripherie = 11,
        Other = 12,
        Output = 13,
        Peripherie = 14,
        ProzessPeripherie = 15,
        SystemAddress = 16,
        Undef = 17,
    }
}

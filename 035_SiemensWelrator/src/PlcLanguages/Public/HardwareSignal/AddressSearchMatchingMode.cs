namespace Siemens.Welrator.PlcLanguages.Public.HardwareSignal
{
    /// <summary>
    /// The address search matching mode values of the PLC languages, as TagServiceEncapsulatingModule name them.
    /// </summary>
    public enum AddressSearchMatchingMode
    {
        Equals,
        LiesWithinRange
    }
}

namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Possible values for HardwareSignatureType.
    /// </summary>
    public enum HardwareSignatureTypes
    {
        /// <summary>
        /// The numeric values select the kind of hardware signature and must stay stable.
        /// </summary>
        FunctionalHardwareSignature = 0,
        GenerationHardwareSignatureForFIOStatus = 1
    }
}

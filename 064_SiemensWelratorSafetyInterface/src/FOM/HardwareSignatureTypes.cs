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
        GenerationHardwareSignatureForFIOStatus = 1,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Cyclic = 2,
        FRuntimegroup = 3,
        Functional = 4,
        HardwareSignature = 5,
    }
}

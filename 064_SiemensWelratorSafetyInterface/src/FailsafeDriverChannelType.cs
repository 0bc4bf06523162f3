namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Channel types for F-Driver
    /// </summary>
    public enum FailsafeDriverChannelType
    {
        /// <summary>
        /// unbekannt
        /// </summary>
        None,
        /// <summary>
        /// Channel kinds in the order the enum assigns their values. Inserting a member shifts
        /// every later value.
        /// </summary>
        Real,
        Bool,
        /// <summary>
        /// A bool channel that is declared but not used.
        /// </summary>
        BoolUnused,
        Int,
        DInt,
        InputQualifier,
        OutputQualifier,
        Qualifier,
        AdditionalInfo
    }
}

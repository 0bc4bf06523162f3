namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

    /// <summary>
    /// Enumeration for member export modifiers.
    /// </summary>
    [PublicUse]
    public enum MemberExportOption
    {
        /// <summary>
        /// No modifier.
        /// </summary>
        Default = 0,
        
        /// <summary>
        /// Omit.
        /// </summary>
        Omit = 2,

        /// <summary>
        /// Export as informative only.
        /// </summary>
        InformativeOnly = 1,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        ExportInAsDeclared = 3,
        ExportReferencedAttributesOnly = 4,
    }
}

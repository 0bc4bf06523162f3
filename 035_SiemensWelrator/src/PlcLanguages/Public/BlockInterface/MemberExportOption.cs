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
        InformativeOnly = 1
    }
}

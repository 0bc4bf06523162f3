using Siemens.Automation.Basics;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.Lang.PlcLibrary.DOLExternal
{
    /// <summary>
    /// Specifies the contents of the target corresponding plc instruction library.
    /// </summary>
    [PublicUse]
    public interface VelvoTroLibTargetAccess
    {
        /// <summary>
        /// Copies code elements to the PLC using criteria and context
        /// </summary>
        /// <param name="criteria">lookup criteria</param>
        /// <param name="context">lookup context, e.g. CodeUnit containing sequence or null.</param>
        /// <returns>plc library element copied to plc or null.</returns>
        VelvoTroLibElement CopyToPlc(LookupCriteria criteria, LookupContext context = null);

        /// <summary>
        /// Lookup a part in the library by criteria
        /// </summary>
        /// <param name="criteria">The search criteria</param>
        /// <param name="context">An optional context for the search</param>
        /// <returns>If found, else null</returns>
        VelvoTroLibElement LookupInLibrary(LookupCriteria criteria, LookupContext context = null);

        /// <summary>
        /// Check if the given part is valid.
        /// </summary>
        ValidationResult IsValid(PlcLibElementVersionId versionId, string partName);

        /// <summary>
        /// Returns VelvoTroLibVersionManagement, for actual version(Service)
        /// </summary>
        VelvoTroLibVersionManagement CurrentVersion { get; }

        /// <summary>
        /// Returns VelvoTroLibMeta information(Service) for the library.
        /// </summary>
        VelvoTroLibMeta Meta { get; }
    }
}

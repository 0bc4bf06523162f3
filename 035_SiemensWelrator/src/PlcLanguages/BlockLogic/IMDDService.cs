/*
 * Groups the controller description's attributes into sub-interfaces, one per area, each exposed
 * as a read-only property. It also offers two lookups by attribute name that return a result code
 * and pass the value through an out parameter, plus a parameterless update call.
 */
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    [PublicUse]
    public interface IMDDService
    {
        IMDDServiceEdit EditAttributes { get; }
        IMDDServiceCompile CompileAttributes { get; }
        IMDDServiceOptimize OptimizeAttributes { get; }
        IMDDServiceDownload DownloadAttributes { get; }
        IMDDServiceTis TisAttributes { get; }
        IMDDServiceWeb WebAttributes { get; }
        IMDDServiceLibrary LibraryAttributes { get; }
        IMDDServiceTechBMC TechBMCAttributes { get; }
        IMDDServiceTechHSC TechHSCAttributes { get; }
        IMDDServiceTechSMC TechSMCAttributes { get; }
        IMDDServiceOBTypes OBTypes { get; }
        IMDDServiceAvailableFeatures AvailableFeaturesAttributes { get; }
        /// <summary>
        /// The out value must be assigned on every return, so check the returned
        /// MDDDirectAccessResult before using it; IntegerDirectAccess follows the same pattern.
        /// </summary>
        MDDDirectAccessResult BooleanDirectAccess(string name, out bool value);
        MDDDirectAccessResult IntegerDirectAccess(string name, out int value);
        void UpdateMddService();
    }
}

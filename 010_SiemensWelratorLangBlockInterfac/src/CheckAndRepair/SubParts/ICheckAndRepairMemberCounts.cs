using Storage = Siemens.Welrator.Lang.BlockInterface.Core.Storage;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.SubParts
{
    /// <summary>
    /// Interface for CheckAndRepair Member count in xmlstructural parts.
    /// </summary>
    internal interface ICheckAndRepairMemberCounts
    {
        /// <summary>
        /// Checks the and repair root part count.
        /// </summary>
        /// <param name="part">The part.</param>
        /// <param name="logger">The logger.</param>
        /// <param name="repair">if set to <c>true</c> [repair].</param>
        /// <returns><c>true</c> if check and repair root part count is checked and repaired; otherwise <c>false</c>.</returns>
        bool CheckAndRepair(Storage::IXmlStructuralPartBase part, IConsistencyLogger logger, bool repair);
    }
}

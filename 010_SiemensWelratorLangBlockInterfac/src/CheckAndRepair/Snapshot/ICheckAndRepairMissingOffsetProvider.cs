using Automation = Siemens.Automation;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Snapshot
{
    /// <summary>
    /// The check and repair missing offset provider interface.
    /// </summary>
    internal interface ICheckAndRepairMissingOffsetProvider
    {
        /// <summary>
        /// Checks and repairs the specified snapshot.
        /// </summary>
        /// <param name="snapshot">The snapshot.</param>
        /// <param name="declaration">The declaration.</param>
        /// <returns>True if successfully repaired; otherwise <c>false</c>.</returns>
        bool CheckAndRepair(Automation::ObjectFrame.ICoreObject snapshot, IDeclaration declaration);
    }
}

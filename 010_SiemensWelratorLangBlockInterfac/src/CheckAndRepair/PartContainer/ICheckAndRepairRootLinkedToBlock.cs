using Automation = Siemens.Automation;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.PartContainer
{
    /// <summary>
    /// The reason for the part state.
    /// </summary>
    internal enum PartState
    {
        /// <summary>
        /// Ignore this part.
        /// </summary>
        Ignore,

        /// <summary>
        /// Invalid part.
        /// </summary>
        Invalid,

        /// <summary>
        /// Valid part.
        /// </summary>
        Valid
    }

    /// <summary>
    /// The class of the interface object <see cref="Automation::ObjectFrame.ICoreObject"/> in order to check and repair
    /// RootParts which are linked to a block.
    /// </summary>
    internal interface ICheckAndRepairRootLinkedToBlock
    {
        /// <summary>
        /// Get if the given COs root part is linked to an block.
        /// </summary>
        /// <param name="rootPart">The value.</param>
        /// <returns>The reason for the part state.</returns>
        PartState GetRootPartState(Automation::ObjectFrame.ICoreObject rootPart);
    }
}

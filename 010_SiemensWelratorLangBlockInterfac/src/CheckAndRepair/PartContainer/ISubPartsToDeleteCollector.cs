using Automation = Siemens.Automation;
using PEHashSet = Siemens.Automation.Basics.Collections.Generic.PEHashSet<Siemens.Automation.ObjectFrame.ICoreObject>;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.PartContainer
{
    /// <summary>
    /// The sub parts to delete collector interface.
    /// </summary>
    internal interface ISubPartsToDeleteCollector
    {
        /// <summary>
        /// Collects the sub parts to delete.
        /// </summary>
        /// <param name="currentPart">The current part.</param>
        void CollectSubPartsToDelete(Automation::ObjectFrame.ICoreObject currentPart);

        /// <summary>
        /// Add part in the current container to delete.
        /// </summary>
        /// <param name="part">The part.</param>
        void AddPartsToDeleteInCurrentContainer(Automation::ObjectFrame.ICoreObject part);

        /// <summary>
        /// Add part from the current part to delete.
        /// </summary>
        /// <param name="part">The part.</param>
        void AddPartsFromCurrentContainer(Automation::ObjectFrame.ICoreObject part);

        /// <summary>
        /// Add part from other containers to delete.
        /// </summary>
        void AddPartsFromOtherContainer();

        /// <summary>
        /// Gets the parts to delete from current container count.
        /// </summary>
        /// <returns>count of parts to be deleted in current container.</returns>
        int GetPartsToDeleteFromCurrentContainerCount();

        /// <summary>
        /// Gets the parts to delete.
        /// </summary>
        /// <returns>The parts to be deleted.</returns>
        PEHashSet GetPartsToDelete();
    }
}

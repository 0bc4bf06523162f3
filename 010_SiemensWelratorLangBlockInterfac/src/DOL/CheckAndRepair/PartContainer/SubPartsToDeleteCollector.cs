using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.PartContainer
{
    /// <summary>
    /// Collects part entries which should be deleted based on the result of consitency checks.
    /// </summary>
    internal class SubPartsToDeleteCollector : ISubPartsToDeleteCollector
    {
        #region Fields

        private ICoreObject PartContainer { get; }

        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper =>
          m_CoreObjectExtensionWrapper ?? (m_CoreObjectExtensionWrapper = m_CheckAndRepairPartContainerServiceProvider.GetCoreObjectExtensionWrapper());

        private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;

        /// <summary>
        /// Holds the parts queued for this container, and also everything merged in by
        /// AddPartsFromOtherContainer.
        /// </summary>
        private readonly PEHashSet<ICoreObject> m_PartsToDeleteCurrentContainer = new PEHashSet<ICoreObject>();
        /// <summary>
        /// Filled by CollectSubPartsToDelete with the sub parts that lie in other part containers.
        /// </summary>
        private readonly PEHashSet<ICoreObject> m_PartsToDeleteOtherContainers = new PEHashSet<ICoreObject>();
        private readonly ICheckAndRepairPartContainerServiceProvider m_CheckAndRepairPartContainerServiceProvider;

        #endregion Fields

        #region Constructor

        internal SubPartsToDeleteCollector(ICoreObject partContainer, ICheckAndRepairPartContainerServiceProvider checkAndRepairPartContainerServiceProvider)
        {
            PartContainer = partContainer ?? throw new System.ArgumentNullException(nameof(partContainer));
            this.m_CheckAndRepairPartContainerServiceProvider = checkAndRepairPartContainerServiceProvider ?? throw new System.ArgumentNullException(nameof(checkAndRepairPartContainerServiceProvider));
        }

        #endregion Constructor

        #region Methods

        /// <summary>
        /// Puts an invalid root part on the delete list of this container; its sub parts that lie in
        /// other part containers are queued for those (merged by AddPartsFromOtherContainer).
        /// </summary>
        /// <param name="currentPart">The invalid root part.</param>
        public void CollectSubPartsToDelete(ICoreObject currentPart)
        {
            AddPartToDeleteInCurrentContainer(currentPart);

            ICoreObjectCollection subParts = CoreObjectExtensionWrapper.GetParts(currentPart);
            if (subParts == null)
            {
                return;
            }
            foreach (ICoreObject subPart in subParts)
            {
                if (subPart == null || subPart == currentPart)
                {
                    continue;
                }
                if (subPart.GetParent() == PartContainer)
                {
                    m_PartsToDeleteCurrentContainer.Add(subPart);
                }
                else
                {
                    m_PartsToDeleteOtherContainers.Add(subPart);
                }
            }
        }

        /// <summary>
        /// Adds part to the list of parts which should be deleted in the current part container.
        /// Adding in scope of the own part container or also the content of the other part container
        /// should happen independent of the repair flag.
        /// The actual delete operation might not happen, because the user did decide not to repair.
        /// But other hanlding can be based on this information.
        /// </summary>
        /// <param name="part">Part to add for delete operation in the deletion list of the current part container.</param>
        public void AddPartToDeleteInCurrentContainer(ICoreObject part)
        {
            // Duplicates collapse because the set keeps one entry per object, so adding the same
            // part twice leaves the count unchanged.
            m_PartsToDeleteCurrentContainer.Add(part);
        }

        /// <summary>
        /// This method has to be call after all checks are considered and before the part container is deleted by user's request.
        /// Parts to delete, belonging to other containers are added to the local parts to delete list.
        /// </summary>
        public void AddPartsFromOtherContainer()
        {
            // Merges the parts queued for other containers into the current set; calling it again
            // adds nothing new because the target is a set.
            Siemens.Welrator.PlcLanguages.Utilities.Collections.AddRange<ICoreObject>((ICollection<ICoreObject>)m_PartsToDeleteCurrentContainer, m_PartsToDeleteOtherContainers);
        }

        /// <summary>
        /// Returns the entries to delete count from the current part container.
        /// </summary>
        /// <returns>Entries to delete count from the current part container.</returns>
        public int GetPartsToDeleteFromCurrentContainerCount()
        {
            // Counts every queued part, including ones already deleted, so it can exceed the
            // number GetPartsToDelete yields.
            return m_PartsToDeleteCurrentContainer.Count;
        }

        /// <summary>
        /// Returns the entries to delete from the current part container and from other part containers.
        /// </summary>
        public IEnumerable<ICoreObject> GetPartsToDelete()
        {
            // Filters lazily at enumeration time, so parts deleted after this call returns are
            // still skipped when the sequence is iterated.
            return System.Linq.Enumerable.Where(m_PartsToDeleteCurrentContainer, p => p.IsDeleted == false);
        }

        #endregion Methods
    }
}

using System;
using System.Linq;

using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.Lang.BlockInterface.CheckAndRepair.PartContainer
{
    /// <summary>
    /// Holds the sub parts of a part container that should be checked for existence of further usages of themselves
    /// before actual deletion.
    /// </summary>
    internal class SubPartsToDeleteCollector : ISubPartsToDeleteCollector
    {
        #region Private properties

        /// <summary>
        /// Resolved lazily from the service provider, like in the other check and repair helpers.
        /// </summary>
        private ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper = null;

        /// <summary>
        /// The instance that provides service objects.
        /// </summary>
        private readonly ICheckAndRepairPartContainerServiceProvider m_CheckAndRepairPartContainerServiceProvider;

        /// <summary>
        /// Gets the <see cref="ICoreObjectExtensionWrapper"/> wrapper object.
        /// </summary>
        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper
        {
            get
            {
                return this.m_CoreObjectExtensionWrapper
                       ?? (this.m_CoreObjectExtensionWrapper = this.m_CheckAndRepairPartContainerServiceProvider.GetCoreObjectExtensionWrapper());
            }
        }

        /// <summary>
        /// Gets the part container of sub parts.
        /// </summary>
        private ICoreObject PartContainer { get; }

        #endregion Private properties

        #region Member variables

        /// <summary>
        /// Defines the basic part list.
        /// </summary>
        private readonly PEHashSet<ICoreObject> m_PartsToDeleteCurrentContainer = new PEHashSet<ICoreObject>();

        /// <summary>
        /// Defines the sub parts that should be checked for existence of usage from other containers.
        /// </summary>
        private readonly PEHashSet<ICoreObject> m_PartsToDeleteOtherContainers = new PEHashSet<ICoreObject>();

        #endregion Member variables

        #region Internal constructor

        /// <summary>
        /// Initializes members of the <see cref="SubPartsToDeleteCollector"/> class.
        /// </summary>
        /// <param name="partContainer">The part container of sub parts.</param>
        /// <param name="checkAndRepairPartContainerServiceProvider">The instance that provides service objects.</param>
        /// <exception cref="System.ArgumentNullException">
        /// <paramref name="partContainer"/> or
        /// <paramref name="checkAndRepairPartContainerServiceProvider"/> is null.
        /// </exception>
        internal SubPartsToDeleteCollector(ICoreObject partContainer, ICheckAndRepairPartContainerServiceProvider checkAndRepairPartContainerServiceProvider)
        {
            this.PartContainer = partContainer ?? throw new ArgumentNullException(nameof(partContainer));
            this.m_CheckAndRepairPartContainerServiceProvider = checkAndRepairPartContainerServiceProvider ?? throw new ArgumentNullException(nameof(checkAndRepairPartContainerServiceProvider));
        }

        #endregion Internal constructor

        #region Interface ISubPartsToDeleteCollector

        /// <summary>
        /// Puts an invalid root part on the delete list. Its sub parts in this container are checked
        /// for usages from elsewhere before they are deleted too (see AddPartsFromOtherContainer);
        /// sub parts of other containers stay.
        /// </summary>
        /// <param name="currentPart">The invalid root part.</param>
        public void CollectSubPartsToDelete(ICoreObject currentPart)
        {
            this.AddPartsToDeleteInCurrentContainer(currentPart);

            ICoreObjectCollection subParts = this.CoreObjectExtensionWrapper.GetParts(currentPart);
            if (subParts == null)
            {
                return;
            }
            foreach (ICoreObject subPart in subParts)
            {
                if (subPart != null && subPart != currentPart && subPart.GetParent() == this.PartContainer)
                {
                    this.AddPartsFromCurrentContainer(subPart);
                }
            }
        }

        /// <summary>
        /// Adds given valid part link in the current language container to the part delete list.
        /// </summary>
        /// <remarks>These parts are containment objects and can be deleted immediately.</remarks>
        /// <param name="part">The valid sub part in the current language container.</param>
        public void AddPartsToDeleteInCurrentContainer(ICoreObject part)
        {
            // Duplicates are ignored by the set.
            this.m_PartsToDeleteCurrentContainer.Add(part);
        }

        /// <summary>
        /// Adds sub part links that should be right part of current container and will be checked for deletion.
        /// </summary>
        /// <param name="part">The sub part of the current container that will be checked for deletion.</param>
        public void AddPartsFromCurrentContainer(ICoreObject part)
        {
            // Only staged here; GetPartsToDelete does not return these until
            // AddPartsFromOtherContainer has been called.
            this.m_PartsToDeleteOtherContainers.Add(part);
        }

        /// <summary>
        ///  After checking for actual deletion, the parts will be added to deletion list in current language container.
        /// </summary>
        public void AddPartsFromOtherContainer()
        {
            // Merges the staged candidates that no root outside the delete list uses (UsedByVersions)
            // into the delete list; the staged set is not cleared, so a second call merges the same
            // parts again, which the set ignores.
            foreach (ICoreObject part in this.m_PartsToDeleteOtherContainers)
            {
                if (this.CoreObjectExtensionWrapper.EnumerateLinkedObjects(part, InterfacePartData.UsedByVersions).All(this.m_PartsToDeleteCurrentContainer.Contains))
                {
                    this.m_PartsToDeleteCurrentContainer.Add(part);
                }
            }
        }

        /// <summary>
        /// Returns the current count of parts in the delete list.
        /// </summary>
        /// <returns>The count of parts in the delete list.</returns>
        public Int32 GetPartsToDeleteFromCurrentContainerCount()
        {
            // Counts only the delete list, not the staged candidates.
            return this.m_PartsToDeleteCurrentContainer.Count;
        }

        /// <summary>
        /// Returns the list of part links that should be deleted.
        /// </summary>
        /// <returns>The list of part links that should be deleted.</returns>
        public PEHashSet<ICoreObject> GetPartsToDelete()
        {
            // The internal set itself is returned, so changes by the caller alter this collector's
            // delete list.
            return this.m_PartsToDeleteCurrentContainer;
        }

        #endregion Interface ISubPartsToDeleteCollector
    }
}

/*
 * Walks the structural parts that were already collected for a declaration, runs the member-count
 * check on each one and, when the storage root part is not from a library, also runs the
 * no-copy-flag check on each structure part. Both sub-checks are fetched from the shared service
 * provider on first use and kept in fields. Only the member-count results decide the returned
 * value. Instance data blocks are skipped and reported as consistent.
 */
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
    /// <summary>
    /// Provides a possibility to check the xml parts hierarchy.
    /// </summary>
    internal class CheckAndRepairPartHierarchy : ICheckAndRepairPartHierarchy
    {
        /// <summary>
        /// The field for <see cref="CheckAndRepairMemberCounts"/>.
        /// </summary>
        private ICheckAndRepairMemberCounts m_CheckAndRepairMemberCounts;

        /// <summary>
        /// The field for <see cref="CheckAndRepairNoCopyFlag"/>.
        /// </summary>
        private ICheckAndRepairNoCopyFlag m_CheckAndRepairNoCopyFlag;

        /// <summary>
        /// Gets the CheckAndRepairSubPartsServiceProvider.
        /// </summary>
        private ICheckAndRepairSubPartsServiceProvider CheckAndRepairSubPartsServiceProvider { get; }

        /// <summary>
        /// Gets the CheckAndRepairMemberCounts.
        /// </summary>
        private ICheckAndRepairMemberCounts CheckAndRepairMemberCounts
        {
            // Resolved from the provider on first use and cached once non-null, so later calls
            // reuse the same checker instance.
            get { return this.m_CheckAndRepairMemberCounts ?? (this.m_CheckAndRepairMemberCounts = this.CheckAndRepairSubPartsServiceProvider.CheckAndRepairMemberCounts); }
        }

        /// <summary>
        /// Gets the CheckAndRepairNoCopyFlag.
        /// </summary>
        private ICheckAndRepairNoCopyFlag CheckAndRepairNoCopyFlag
        {
            get { return this.m_CheckAndRepairNoCopyFlag ?? (this.m_CheckAndRepairNoCopyFlag = this.CheckAndRepairSubPartsServiceProvider.CheckAndRepairNoCopyFlag); }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckAndRepairPartHierarchy"/> class.
        /// </summary>
        internal CheckAndRepairPartHierarchy(ICheckAndRepairSubPartsServiceProvider checkAndRepairSubPartsServiceProvider)
        {
            this.CheckAndRepairSubPartsServiceProvider = checkAndRepairSubPartsServiceProvider ?? throw new ArgumentNullException(nameof(checkAndRepairSubPartsServiceProvider));
        }

        /// <inheritdoc/>
        public bool CheckAndRepair(IDeclaration declaration, IList<IXmlStructuralPartBase> parts, bool repair, IConsistencyLogger logger)
        {
            // Returning true for instance DBs leaves the caller's result unchanged, because the
            // caller combines it with &=.
            if (declaration.IsInstanceDB)
            {
                return true;
            }

            var partRoot = declaration.StorageManager.Root.StorageRootPart;

            // Computed once for the whole loop, so parts under a root that is from a library never
            // get the no-copy-flag check.
            var checkAndRemoveNoCopyFlag = !partRoot.IsFromLib;

            var correctCount = true;
            foreach (var part in parts)
            {
                // &= does not short-circuit, so each part is still checked, and repaired when
                // repair is set, after an earlier failure. For example, results true, false, true
                // give false.
                correctCount &= this.CheckAndRepairMemberCounts.CheckAndRepair(part, logger, repair);
                if (!checkAndRemoveNoCopyFlag)
                {
                    continue;
                }

                if (part is IXmlStructurePart structPart)
                {
                    // The outcome of this check is not folded into correctCount, so a no-copy-flag
                    // problem alone never makes this method return false.
                    this.CheckAndRepairNoCopyFlag.CheckAndRepair(declaration, logger, repair, structPart);
                }
            }

            return correctCount;
        }
    }
}

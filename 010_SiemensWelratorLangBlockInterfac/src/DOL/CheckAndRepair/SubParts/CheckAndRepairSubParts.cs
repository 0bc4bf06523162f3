using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.SubParts
{
    /// <summary>
    /// Provides a possibility to check the subparts.
    /// </summary>
    internal class CheckAndRepairSubParts : ICheckAndRepair
    {
        /// <summary>
        /// The field for <see cref="CheckAndRepairXmlParts"/>.
        /// </summary>
        private ICheckAndRepairXmlParts m_CheckAndRepairXmlParts;

        /// <summary>
        /// The field for <see cref="CheckAndRepairPartHierarchy"/>.
        /// </summary>
        private ICheckAndRepairPartHierarchy m_CheckAndRepairPartHierarchy;

        /// <summary>
        /// The field for <see cref="CheckAndRepairForRedundantXmlParts"/>.
        /// </summary>
        private ICheckAndRepairForRedundantXmlParts m_CheckAndRepairForRedundantXmlParts;

        /// <summary>
        /// The field for <see cref="CheckAndRepairSectionIDs"/>.
        /// </summary>
        private ICheckAndRepairSectionIDs m_CheckAndRepairSectionIDs;

        /// <summary>
        /// Gets the Declaration.
        /// </summary>
        private IDeclaration Declaration { get; }

        /// <summary>
        /// Gets the Logger.
        /// </summary>
        private IConsistencyLogger Logger { get; }

        /// <summary>
        /// Gets the Repair.
        /// </summary>
        private bool Repair { get; }

        /// <summary>
        /// Gets the CheckAndRepairSubPartsServiceProvider.
        /// </summary>
        private ICheckAndRepairSubPartsServiceProvider CheckAndRepairSubPartsServiceProvider { get; }

        /// <summary>
        /// Gets the CheckAndRepairXmlParts.
        /// </summary>
        private ICheckAndRepairXmlParts CheckAndRepairXmlParts
        {
            get { return this.m_CheckAndRepairXmlParts ?? (this.m_CheckAndRepairXmlParts = this.CheckAndRepairSubPartsServiceProvider.CheckAndRepairXmlParts); }
        }

        /// <summary>
        /// Gets the CheckAndRepairPartHierarchy.
        /// </summary>
        private ICheckAndRepairPartHierarchy CheckAndRepairPartHierarchy
        {
            get { return this.m_CheckAndRepairPartHierarchy ?? (this.m_CheckAndRepairPartHierarchy = this.CheckAndRepairSubPartsServiceProvider.CheckAndRepairPartHierarchy); }
        }

        /// <summary>
        /// Gets the CheckAndRepairForRedundantXmlParts.
        /// </summary>
        private ICheckAndRepairForRedundantXmlParts CheckAndRepairForRedundantXmlParts
        {
            get { return this.m_CheckAndRepairForRedundantXmlParts ?? (this.m_CheckAndRepairForRedundantXmlParts = this.CheckAndRepairSubPartsServiceProvider.CheckAndRepairForRedundantXmlParts); }
        }

        /// <summary>
        /// Gets the CheckAndRepairSectionIDs.
        /// </summary>
        private ICheckAndRepairSectionIDs CheckAndRepairSectionIDs
        {
            get { return this.m_CheckAndRepairSectionIDs ?? (this.m_CheckAndRepairSectionIDs = this.CheckAndRepairSubPartsServiceProvider.CheckAndRepairSectionIDs); }
        }

        /// <summary>
        /// Gets the CheckAndRepairInternalIDs.
        /// </summary>
        private ICheckAndRepairInternalIDs CheckAndRepairInternalIDs
        {
            // Not cached here, unlike the other checkers. Each read asks the provider, which keeps
            // its own cached instance.
            get { return this.CheckAndRepairSubPartsServiceProvider.CheckAndRepairInternalIDs; }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckAndRepairSubParts"/> class.
        /// </summary>
        internal CheckAndRepairSubParts(IDeclaration declaration, bool repair, IConsistencyLogger logger, ICheckAndRepairSubPartsServiceProvider checkAndRepairSubPartsServiceProvider)
        {
            this.Declaration = declaration ?? throw new ArgumentNullException(nameof(declaration));
            this.Logger = logger ?? throw new ArgumentNullException(nameof(logger));
            this.CheckAndRepairSubPartsServiceProvider = checkAndRepairSubPartsServiceProvider ?? throw new ArgumentNullException(nameof(checkAndRepairSubPartsServiceProvider));
            // The repair flag is fixed for the lifetime of this instance and is passed to every
            // step below.
            this.Repair = repair;
        }

        /// <inheritdoc />
        public bool CheckAndRepair()
        {
            // Parts are collected first because the hierarchy and redundancy checks work on this
            // list. Item2 is false when collecting found a line whose child part is missing.
            var collectPartsResult = this.CheckAndRepairXmlParts.CollectParts(this.Declaration, this.Repair, this.Logger);
            var parts = collectPartsResult.Item1;
            var correctCount = collectPartsResult.Item2;

            // The &= runs every later check even after an earlier failure, and any failure makes
            // the result false.
            correctCount &= this.CheckAndRepairPartHierarchy.CheckAndRepair(this.Declaration, parts, this.Repair, this.Logger);
            correctCount &= this.CheckAndRepairForRedundantXmlParts.CheckAndRepair(this.Declaration, parts, this.Repair, this.Logger);
            // The section-id and internal-id checks do not affect the returned value. They only
            // log and, when repair is set, fix.
            this.CheckAndRepairSectionIDs.CheckAndRepair(this.Declaration, this.Repair, this.Logger);
            this.CheckAndRepairInternalIDs.CheckAndRepair(this.Declaration, parts, this.Repair, this.Logger);
            return correctCount;
        }
    }
}

using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;
using System;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
    /// <summary>
    /// Checks and repairs a snapshot that has no link to the root providing its offsets.
    /// </summary>
    internal class CheckAndRepairMissingOffsetProvider : ICheckAndRepairMissingOffsetProvider
    {
        /// <summary>
        /// The field for <see cref="Repair"/>
        /// </summary>
        private readonly bool m_Repair;

        /// <summary>
        /// The field for <see cref="Logger"/>
        /// </summary>
        private readonly IConsistencyLogger m_Logger;

        /// <summary>
        /// The field for <see cref="SnapshotObjectExtensionWrapper"/>
        /// </summary>
        private readonly ISnapshotObjectExtensionWrapper m_SnapshotObjectExtensionWrapper;

        /// <summary>
        /// Initializes a new instance of the <see cref="CheckAndRepairMissingOffsetProvider"/> class.
        /// </summary>
        internal CheckAndRepairMissingOffsetProvider(IConsistencyLogger logger, bool repair, ISnapshotObjectExtensionWrapper snapshotObjectExtensionWrapper)
        {
            this.m_SnapshotObjectExtensionWrapper = snapshotObjectExtensionWrapper ?? throw new ArgumentNullException(nameof(snapshotObjectExtensionWrapper));
            this.m_Logger = logger;
            this.m_Repair = repair;
        }

        /// <inheritdoc />
        public bool CheckAndRepair(Automation.ObjectFrame.ICoreObject snapshot, IDeclaration declaration)
        {
            var root = declaration.CoreObject;
            var snapshotData = snapshot.GetAttributeSet<ISnapshotData>();
            // A snapshot is up to date only when its timestamp equals the block's
            // structure-modified timestamp and the block has offsets. Repair then links it to the
            // root as the offset provider.
            if (snapshotData.SnapshotTimestamp == declaration.BlockTimestamps.StructureModified && declaration.HasOffsets)
            {
                this.m_Logger.LogSnapshotWithoutOffsetProviderUpToDate();
                if (this.m_Repair)
                {
                    this.m_SnapshotObjectExtensionWrapper.SetLinkToRootProvidingOffsets(root, snapshot);
                }
                else
                {
                    // Without repair either branch returns false. With repair the method returns
                    // true, and the finding is logged in both cases.
                    return false;
                }
            }
            else
            {
                // An out-of-date snapshot cannot serve as the offset provider. Repair removes its
                // link from the root before deleting the snapshot object.
                this.m_Logger.LogSnapshotWithoutOffsetProviderOutOfDate();
                if (this.m_Repair)
                {
                    root.RemoveLink(DataBlockData.SnapshotData, snapshot);
                    snapshot.Delete();
                }
                else
                {
                    return false;
                }
            }

            return true;
        }
    }
}

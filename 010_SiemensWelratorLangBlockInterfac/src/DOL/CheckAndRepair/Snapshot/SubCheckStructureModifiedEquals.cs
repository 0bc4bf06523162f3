using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
	/// <summary>
	/// For internal use only.
	/// </summary>
	internal class SubCheckStructureModifiedEquals : ISubCheckStructureModifiedEquals
	{
		#region Constants

		/// <summary>
		/// Equalization range of time for the snapshot and the version element.
		/// Its absolute value gives the allowed difference in ticks between the snapshot time stamp
		/// and the structure modified time stamp of the version element.
		/// </summary>
		private const long EqualizationRange = -3;

		#endregion

		#region Fields

		/// <summary>
		/// The version element workflow handler
		/// </summary>
		private readonly IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SubCheckStructureModifiedEquals"/> class.
		/// </summary>
		/// <param name="versionElementWorkflowHandler">The version element workflow handler.</param>
		public SubCheckStructureModifiedEquals(IVersionElementWorkflowHandler versionElementWorkflowHandler)
		{
			m_VersionElementWorkflowHandler = versionElementWorkflowHandler ?? throw new ArgumentNullException(nameof(versionElementWorkflowHandler));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Performs the consistency check.
		/// </summary>
		/// <param name="snapshot">The snapshot.</param>
		/// <param name="offsetProvider">The offset provider.</param>
		/// <returns>
		/// <c>true</c> If the consistency check succeeds, <c>false</c> otherwise.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// offsetProvider
		/// or snapshot
		/// </exception>
		public bool Check(ICoreObject snapshot, ICoreObject offsetProvider)
		{
			if (offsetProvider == null)
			{
				throw new ArgumentNullException(nameof(offsetProvider));
			}

			if (snapshot == null)
			{
				throw new ArgumentNullException(nameof(snapshot));
			}

			var snapshotData = snapshot.GetAttributeSet<ISnapshotData>();
			var ivData = offsetProvider.GetAttributeSet<IInterfaceVersionData>();

			// This compares the absolute tick difference. For example, a snapshot at 1000 ticks
			// and a structure change at 1003 ticks differ by 3 and pass, while 1004 differs by 4
			// and fails.
			var diff = Math.Abs(snapshotData.SnapshotTimestamp.Ticks - ivData.StructureModified.Ticks);
			// The constant is negative, so only its absolute value of 3 ticks is used as the
			// tolerance.
			var allowedDiff = Math.Abs(EqualizationRange);
			return diff <= allowedDiff;
		}

		/// <summary>
		/// Repairs the consistency of this settings StructureModified timestamp.
		/// </summary>
		/// <param name="dataBlock">The data block.</param>
		/// <param name="snapshot">The snapshot.</param>
		/// <param name="providingOffsets">The providing offsets.</param>
		/// <exception cref="ArgumentNullException">
		/// providingOffsets
		/// or snapshot
		/// or dataBlock
		/// </exception>
		public void Repair(ICoreObject dataBlock, ICoreObject snapshot, ICoreObject providingOffsets)
		{
			if (dataBlock == null)
			{
				throw new ArgumentNullException(nameof(dataBlock));
			}

			if (snapshot == null)
			{
				throw new ArgumentNullException(nameof(snapshot));
			}

			if (providingOffsets == null)
			{
				throw new ArgumentNullException(nameof(providingOffsets));
			}

			// the snapshot is out of date
			// => so the snapshot can be dropped

			dataBlock.RemoveLink(DataBlockData.SnapshotData, snapshot);
			// The stale snapshot is dropped and not refreshed. It is unlinked from the data block
			// first, then deleted.
			snapshot.Delete();

			// The offsets are released after the snapshot that used them is gone.
			m_VersionElementWorkflowHandler.ReleaseVersionElement(providingOffsets);
		}

		#endregion
	}
}

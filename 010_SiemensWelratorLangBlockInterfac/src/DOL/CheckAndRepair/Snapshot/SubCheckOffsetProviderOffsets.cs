using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Blocks;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
	/// <summary>
	/// This class provides methods that check whether the offsets are valid.
	/// </summary>
	internal class SubCheckOffsetProviderOffsets : ISubCheckOffsetProviderOffsets
	{
		#region Fields

		/// <summary>
		/// The version element workflow handler
		/// </summary>
		private readonly IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SubCheckOffsetProviderOffsets"/> class.
		/// </summary>
		/// <param name="versionElementWorkflowHandler">The version element workflow handler.</param>
		internal SubCheckOffsetProviderOffsets(IVersionElementWorkflowHandler versionElementWorkflowHandler)
		{
			m_VersionElementWorkflowHandler = versionElementWorkflowHandler ?? throw new ArgumentNullException(nameof(versionElementWorkflowHandler));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Performs the consistency check.
		/// </summary>
		/// <param name="providingOffsets">The providing offsets.</param>
		/// <returns>
		/// <c>true</c> if the consistency check succeeds, <c>false</c> otherwise.
		/// </returns>
		/// <exception cref="ArgumentNullException">providingOffsets</exception>
		public bool Check(ICoreObject providingOffsets)
		{
			if (providingOffsets == null)
			{
				throw new ArgumentNullException(nameof(providingOffsets));
			}

			// The validity rule lives entirely in ModelHelper.AreOffsetsValid.
			return ModelHelper.AreOffsetsValid(providingOffsets);
		}

		/// <summary>
		/// Repairs the specified providing offsets.
		/// </summary>
		/// <param name="dataBlock">The data block.</param>
		/// <param name="snapshot">The snapshot.</param>
		/// <param name="providingOffsets">The providing offsets.</param>
		/// <exception cref="ArgumentNullException">
		/// dataBlock
		/// or snapshot
		/// or providingOffsets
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

			// the runtime settings in the DataBlock are broken:
			// the settings can not re-produced => so we just delete the complete runtime settings!

			dataBlock.RemoveLink(DataBlockData.SnapshotData, snapshot);
			// The snapshot is unlinked from the data block before it is deleted, so the block
			// keeps no link to a deleted object.
			snapshot.Delete();

			// The offsets are released only after the snapshot that referenced them is gone.
			m_VersionElementWorkflowHandler.ReleaseVersionElement(providingOffsets);
		}

		#endregion
	}
}

using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Blocks;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
	/// <summary>
	/// For internal use only.
	/// </summary>
	internal class SubCheckSourceBlockOfInstanceDb : ISubCheckSourceBlockOfInstanceDb
	{
		#region Fields

		/// <summary>
		/// The version element workflow handler
		/// </summary>
		private readonly IVersionElementWorkflowHandler m_VersionElementWorkflowHandler;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SubCheckSourceBlockOfInstanceDb"/> class.
		/// </summary>
		/// <param name="versionElementWorkflowHandler">The version element workflow handler.</param>
		internal SubCheckSourceBlockOfInstanceDb(IVersionElementWorkflowHandler versionElementWorkflowHandler)
		{
			m_VersionElementWorkflowHandler = versionElementWorkflowHandler ?? throw new ArgumentNullException(nameof(versionElementWorkflowHandler));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Performs the consistency check.
		/// </summary>
		/// <param name="declaration">The declaration.</param>
		/// <returns>
		/// <c>true</c> If the consistency check succeeds, <c>false</c> otherwise.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">declaration</exception>
		public bool Check(IDeclaration declaration)
		{
			if (declaration == null)
			{
				throw new ArgumentNullException(nameof(declaration));
			}

			// Only instance DBs need a source block, so every other declaration passes.
			if (!declaration.IsInstanceDB)
			{
				return true;
			}

			// Passes only while the source block of the IDB can still be resolved.
			return declaration.CoreObject.GetSourceBlockOfIDB(false) != null;
		}

		/// <summary>
		/// Repairs the settings.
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
			if (providingOffsets == null)
			{
				throw new ArgumentNullException(nameof(providingOffsets));
			}

			if (snapshot == null)
			{
				throw new ArgumentNullException(nameof(snapshot));
			}

			if (dataBlock == null)
			{
				throw new ArgumentNullException(nameof(dataBlock));
			}

			// since the source block is missing and settings can't be established they get deleted

			dataBlock.RemoveLink(DataBlockData.SnapshotData, snapshot);
			// Unlinking comes before deletion so the data block never refers to a deleted
			// snapshot.
			snapshot.Delete();

			// With the snapshot gone, the providing offsets are released.
			m_VersionElementWorkflowHandler.ReleaseVersionElement(providingOffsets);
		}

		#endregion
	}
}

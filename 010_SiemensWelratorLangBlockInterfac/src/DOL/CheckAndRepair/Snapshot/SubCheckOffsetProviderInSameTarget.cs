using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.Model.Structures;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
	/// <summary>
	/// This class provides methods to check whether the providing offsets and the instance refer to the same target, and methods to repair it.
	/// </summary>
	internal class SubCheckOffsetProviderInSameTarget : ISubCheckOffsetProviderInSameTarget
	{
		#region Properties

		/// <summary>
		/// The service provider.
		/// </summary>
		private readonly ICheckAndRepairSnapshotServiceProvider m_ServiceProvider;

		/// <summary>
		/// Gets the core object extension wrapper.
		/// </summary>
		/// <value>The core object extension wrapper.</value>
		private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper => m_ServiceProvider.CoreObjectExtensionWrapper;

		/// <summary>
		/// Gets the version element workflow handler.
		/// </summary>
		/// <value>The version element workflow handler.</value>
		private IVersionElementWorkflowHandler VersionElementWorkflowHandler => m_ServiceProvider.VersionElementWorkflowHandler;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SubCheckOffsetProviderInSameTarget"/> class.
		/// </summary>
		/// <param name="checkAndRepairSnapshotServiceProvider">The check and repair snapshot service provider.</param>
		public SubCheckOffsetProviderInSameTarget(ICheckAndRepairSnapshotServiceProvider checkAndRepairSnapshotServiceProvider)
		{
			m_ServiceProvider = checkAndRepairSnapshotServiceProvider ?? throw new ArgumentNullException(nameof(checkAndRepairSnapshotServiceProvider));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Performs the consistency check.
		/// </summary>
		/// <param name="providingOffsets">The providing offsets.</param>
		/// <param name="declaration">The declaration.</param>
		/// <returns>
		/// <c>true</c> If the consistency check succeeds, <c>false</c> otherwise.
		/// </returns>
		/// <exception cref="ArgumentNullException">
		/// providingOffsets
		/// or declaration
		/// </exception>
		public bool Check(ICoreObject providingOffsets, IDeclaration declaration)
		{
			if (providingOffsets == null)
			{
				throw new ArgumentNullException(nameof(providingOffsets));
			}
			if (declaration == null)
			{
				throw new ArgumentNullException(nameof(declaration));
			}

			// Only instance DBs are checked; any other declaration always passes, since the
			// shared-target rule applies only to them.
			if (!declaration.IsInstanceDB)
			{
				return true;
			}

			var coreObject = declaration.CoreObject;
			var interfaceVersion = CoreObjectExtensionWrapper.GetRootPart(coreObject);
			var providerForInterface = CoreObjectExtensionWrapper.GetFirstLinkedObject(interfaceVersion, InterfaceVersionRootData.UsedParts);
			// Passes when the providing offsets are the very object the interface root part
			// already uses, so no target comparison is needed.
			if (Equals(providerForInterface, providingOffsets))
			{
				return true;
			}

			// Otherwise a different provider is still accepted as long as it lives in the same
			// target as the interface root part.
			if (Equals(providingOffsets.GetTarget(), interfaceVersion.GetTarget()))
			{
				return true;
			}

			return false;
		}

		/// <summary>
		/// Repairs the consistency of this instance version element relation.
		/// </summary>
		/// <param name="providingOffsets">The providing offsets.</param>
		/// <param name="snapshot">The Snapshot.</param>
		/// <param name="declaration">The declaration.</param>
		/// <exception cref="System.ArgumentNullException">
		/// providingOffsets
		/// or snapshot
		/// or declaration
		/// </exception>
		public void Repair(ICoreObject providingOffsets, ICoreObject snapshot, IDeclaration declaration)
		{
			if (providingOffsets == null)
			{
				throw new ArgumentNullException(nameof(providingOffsets));
			}
			if (snapshot == null)
			{
				throw new ArgumentNullException(nameof(snapshot));
			}
			if (declaration == null)
			{
				throw new ArgumentNullException(nameof(declaration));
			}

			// Non-instance DBs are left untouched, matching the check, which never fails for them.
			if (!declaration.IsInstanceDB)
			{
				return;
			}

			var coreObject = declaration.CoreObject;
			var interfaceVersion = CoreObjectExtensionWrapper.GetRootPart(coreObject);
			var sourceBlock = declaration.SourceBlockOfIDB;
			var versionsRoot = interfaceVersion.GetParent();
			// The copy is placed under the parent of the interface root part, so the new provider
			// ends up in the same target that the check compares against.
			var providerForInterfaceCopy = CoreObjectExtensionWrapper.CopyObject(versionsRoot, providingOffsets);

			// The snapshot link is swapped before the old provider is released, so the snapshot
			// never points only at a released element.
			snapshot.RemoveLink(SnapshotData.ProvidingOffsets, providingOffsets);
			snapshot.AddLink(SnapshotData.ProvidingOffsets, providerForInterfaceCopy);
			VersionElementWorkflowHandler.ReleaseVersionElement(providingOffsets);

			// The copy is linked to the IDB's source block rather than to the IDB itself.
			providerForInterfaceCopy.AddLink(InterfaceVersionRootData.VersionElementToBlock, sourceBlock);
		}

		#endregion
	}
}

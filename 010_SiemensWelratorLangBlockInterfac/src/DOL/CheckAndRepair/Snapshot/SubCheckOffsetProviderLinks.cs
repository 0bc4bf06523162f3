using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Model.Structures;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Snapshot
{
	/// <summary>
	/// For internal use only.
	/// </summary>
	internal class SubCheckOffsetProviderLinks : ISubCheckOffsetProviderLinks
	{
		#region Fields

		/// <summary>
		/// The core object extension wrapper
		/// </summary>
		private readonly ICoreObjectExtensionWrapper m_CoreObjectExtensionWrapper;

		#endregion

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="SubCheckOffsetProviderLinks"/> class.
		/// </summary>
		/// <param name="coreObjectExtensionWrapper">The core object extension wrapper.</param>
		public SubCheckOffsetProviderLinks(ICoreObjectExtensionWrapper coreObjectExtensionWrapper)
		{
			m_CoreObjectExtensionWrapper = coreObjectExtensionWrapper ?? throw new ArgumentNullException(nameof(coreObjectExtensionWrapper));
		}

		#endregion

		#region Methods

		/// <summary>
		/// Performs the consistency check.
		/// </summary>
		/// <param name="providingOffsets">The providing offsets.</param>
		/// <param name="decl">The declaration.</param>
		/// <returns>
		/// <c>true</c> If the consistency check succeeds, <c>false</c> otherwise.
		/// </returns>
		/// <exception cref="System.ArgumentNullException">
		/// providingOffsets
		/// or decl
		/// </exception>
		public bool Check(ICoreObject providingOffsets, IDeclaration decl)
		{
			if (providingOffsets == null)
			{
				throw new ArgumentNullException(nameof(providingOffsets));
			}

			if (decl == null)
			{
				throw new ArgumentNullException(nameof(decl));
			}

			// The first non-null link wins, in this order: version element to block, then used by
			// block, then the first used-by-library-blocks link.
			var provider =
				providingOffsets.GetLinkedObject(InterfaceVersionRootData.VersionElementToBlock) ??
				providingOffsets.GetLinkedObject(InterfaceVersionRootData.UsedByBlock) ??
				providingOffsets.GetFirstLinkedObject(InterfaceVersionRootData.UsedByLibraryBlocks);

			// Library blocks and IDBs pass even without any block link.
			return provider != null || decl.IsLibraryBlockOrIDB;
		}

		/// <summary>
		/// Repairs the consistency of this blocks version element relation.
		/// </summary>
		/// <param name="providingOffsets">The providing offsets.</param>
		/// <param name="decl">The declaration.</param>
		/// <exception cref="System.ArgumentNullException">
		/// providingOffsets
		/// or decl
		/// </exception>
		public void Repair(ICoreObject providingOffsets, IDeclaration decl)
		{
			if (providingOffsets == null)
			{
				throw new ArgumentNullException(nameof(providingOffsets));
			}

			if (decl == null)
			{
				throw new ArgumentNullException(nameof(decl));
			}

			// For an instance DB the link goes to its source block, and for any other block to the
			// block itself.
			var block = decl.IsInstanceDB ? decl.SourceBlockOfIDB : decl.CoreObject;
			var versionsRoot = providingOffsets.GetParent();
			var name = m_CoreObjectExtensionWrapper.GetName(versionsRoot);
			// A versions root whose name starts with "removed " is left unlinked and the method
			// returns without changes.
			if (name.StartsWith("removed "))
			{
				return;
			}

			providingOffsets.AddLink(InterfaceVersionRootData.VersionElementToBlock, block);
		}

		#endregion
	}
}

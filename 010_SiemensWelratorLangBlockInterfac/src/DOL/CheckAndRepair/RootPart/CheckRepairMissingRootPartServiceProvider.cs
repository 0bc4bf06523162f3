using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.RootPart
{
	/// <summary>
	/// For internal use only
	/// </summary>
	internal class CheckRepairMissingRootPartServiceProvider : ICheckRepairMissingRootPartServiceProvider
	{
		private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper { get; }

		private ILibraryObjectWrapper LibraryObjectWrapper { get; }

		internal CheckRepairMissingRootPartServiceProvider(ICoreObjectExtensionWrapper coreObjectExtensionWrapper, ILibraryObjectWrapper libraryObjectWrapper)
		{
			CoreObjectExtensionWrapper = coreObjectExtensionWrapper ?? throw new ArgumentNullException(nameof(coreObjectExtensionWrapper));
			LibraryObjectWrapper = libraryObjectWrapper ?? throw new ArgumentNullException(nameof(libraryObjectWrapper));
		}

		/// <summary>
		/// Gets the root part of the corresponding block.
		/// </summary>
		/// <param name="coreObject">The block core object.</param>
		/// <returns>The root part of the corresponding block.</returns>
		public ICoreObject GetRootPart(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException(nameof(coreObject));
			}

			return CoreObjectExtensionWrapper.GetRootPart(coreObject);
		}

		/// <summary>
		/// Gets the source block of instance db.
		/// </summary>
		/// <param name="blockCoreObject">The block core object.</param>
		/// <returns>The source block of instance db.</returns>
		public ICoreObject GetSourceBlockOfInstanceDb(ICoreObject blockCoreObject)
		{
			if (blockCoreObject == null)
			{
				throw new ArgumentNullException(nameof(blockCoreObject));
			}

			return blockCoreObject.GetSourceBlockOfIDB(false);
		}

		/// <summary>
		/// Check if the core object is a coded fail-safe block in the type library context.
		/// </summary>
		/// <param name="coreObject">The block core object.</param>
		/// <returns>true if is coded fail-safe block in type library.</returns>
		public bool IsCodedFailsafeBlockInTypeLibrary(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException(nameof(coreObject));
			}

			// True when the library object carries the IsCodedBlockInLibraryContext domain
			// property.
			return LibraryObjectWrapper.HasDomainPropertyValue(coreObject, "IsCodedBlockInLibraryContext");
		}

		/// <summary>
		/// Singleton instance of <see cref="CheckRepairMissingRootPartServiceProvider"/>
		/// </summary>
		public static ICheckRepairMissingRootPartServiceProvider Instance { get; } = new CheckRepairMissingRootPartServiceProvider(
			global::Siemens.Welrator.Lang.BlockInterface.CoreObjectExtensionWrapper.Instance,
			Common.LibraryObjectWrapper.Instance
			);
	}
}

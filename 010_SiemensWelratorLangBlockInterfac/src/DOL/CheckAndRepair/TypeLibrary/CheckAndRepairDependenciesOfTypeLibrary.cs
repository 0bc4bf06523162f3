/*
 * Decides whether a block's declaration is tied to a type library version and, if so, passes its
 * invalid external type dependencies on to a repair step. CheckAndRepair first resolves a copy
 * version element. For blocks whose category is TypeLibrary it falls back to the
 * VisiblePartInverse link, and it returns early on several exclusions. It then collects the copy
 * version objects of that version and picks a dependency collector by whether the block lies
 * inside the type library. The invalid dependencies it finds go, together with the same copy
 * version objects and version, to a freshly created invalid-externals check. Every collaborator is
 * read through the service provider, the only state this class keeps.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.Dependencies;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;
using Siemens.Welrator.PlcLanguages;
using Siemens.Welrator.PlcLanguages.Consistency;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary
{
	internal class CheckAndRepairDependenciesOfTypeLibrary : ICheckAndRepairDependenciesOfTypeLibrary
	{
		/// <summary>
		/// The four wrapper properties below read through this provider on each access, so they
		/// return whatever instances the provider hands out.
		/// </summary>
		private ICheckAndRepairTypeLibraryServiceProvider CheckAndRepairTypeLibraryServiceProvider { get; }

		private IInterfaceObjectWrapper InterfaceObjectWrapper
		{
			get { return CheckAndRepairTypeLibraryServiceProvider.InterfaceObjectWrapper; }
		}

		private ILibraryObjectWrapper LibraryObjectWrapper
		{
			get { return CheckAndRepairTypeLibraryServiceProvider.LibraryObjectWrapper; }
		}

		private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper
		{
			get { return CheckAndRepairTypeLibraryServiceProvider.CoreObjectExtensionWrapper; }
		}

		private ICopyVersionObjectsCollector CopyVersionObjectsCollector
		{
			get { return CheckAndRepairTypeLibraryServiceProvider.CopyVersionObjectsCollector; }
		}

		/// <summary>
		///     Initializes a new instance of the
		///     <see cref="CheckAndRepairDependenciesOfTypeLibrary" /> class.
		/// </summary>
		/// <param name="checkAndRepairTypeLibraryServiceProvider">
		///     <see cref="ICheckAndRepairTypeLibraryServiceProvider" />
		/// </param>
		internal CheckAndRepairDependenciesOfTypeLibrary(ICheckAndRepairTypeLibraryServiceProvider checkAndRepairTypeLibraryServiceProvider)
		{
			// A null provider fails here instead of at the first property access inside
			// CheckAndRepair.
			CheckAndRepairTypeLibraryServiceProvider = checkAndRepairTypeLibraryServiceProvider ?? throw new ArgumentNullException("checkAndRepairTypeLibraryServiceProvider");
		}

		#region ICheckAndRepairOfTypeLibrary Members

		/// <summary>
		///     Core checks and repairs if there any invalid elements, which are used
		///     and have dependencies with the type library, for the given declaration.
		/// </summary>
		/// <param name="declaration">The declaration.</param>
		/// <param name="logger">The logger.</param>
		/// <param name="repair">if set to <c>true</c> [repair].</param>
		public void CheckAndRepair(IDeclaration declaration, IConsistencyLogger logger, bool repair)
		{
			// The declaration's StorageManager.Root supplies both the IsFromLib flag and the
			// storage that the dependency collector scans.
			var libraryBlockCoreObject = declaration.CoreObject;
			var xrpRootStorage = declaration.StorageManager.Root;

			// First lookup with both flags false; when it finds a version, the category test and
			// the visible-part fallback are skipped.
			ICoreObject version = InterfaceObjectWrapper.GetCopyVersionElement(libraryBlockCoreObject, false, false);
			if (version == null)
			{
				// Without a copy version element, only blocks whose category is TypeLibrary are
				// processed further.
				Category category = CoreObjectExtensionWrapper.GetTypeCategory(libraryBlockCoreObject, false);
				if (category != Category.TypeLibrary)
				{
					// Not type library, so nothing to do
					return;
				}
				// Fallback: the object linked through VisiblePartInverse serves as the version.
				version = libraryBlockCoreObject.GetLinkedObject(CoreObject.VisiblePartInverse);
				if (version == null)
				{
					// With no version at all, blocks carrying ShallBeExcludedFromCopy return
					// silently; the rest are logged as a non-visible part, but only when the root
					// storage is not from a library.
					if (LibraryObjectWrapper.HasDomainPropertyValue(libraryBlockCoreObject, "ShallBeExcludedFromCopy"))
					{
						return;
					}
					if (!xrpRootStorage.IsFromLib)
					{
						logger.LogTypeLibElementNonVisiblePart(libraryBlockCoreObject);
					}
					return;
				}
			}
			// Reached by both paths, so a coded block in library context stops here even when a
			// copy version element was found.
			if (LibraryObjectWrapper.HasDomainPropertyValue(libraryBlockCoreObject, "IsCodedBlockInLibraryContext"))
			{
				return;
			}
			bool isInTypeLibrary = CoreObjectExtensionWrapper.IsInsideTypeLibrary(libraryBlockCoreObject);
			if (!isInTypeLibrary)
			{
				// Outside the type library the version is replaced by a lookup with the first flag
				// true, and work goes on only if that element exists and is released; for example,
				// a block outside whose copy version is unreleased returns before anything is
				// collected.
				version = InterfaceObjectWrapper.GetCopyVersionElement(libraryBlockCoreObject, true, false);
				if (version == null || !InterfaceModelHelper.IsCopyVersionElementInReleasedState(version))
				{
					return;
				}
			}
			PEDictionary<ICoreObject, ICoreObject> copyVersionObjects = CopyVersionObjectsCollector.GetCopyVersionObjects(version, logger);

			// Same query as isInTypeLibrary; this result chooses the collector, while the earlier
			// one goes to the invalid-externals check.
			bool isInsideTypeLibrary = CoreObjectExtensionWrapper.IsInsideTypeLibrary(libraryBlockCoreObject);

			// True yields the library collector and false the target collector.
			IInvalidDependencyCollector invalidDependencyCollector = CheckAndRepairTypeLibraryServiceProvider.CreateInvalidDependencyCollector(isInsideTypeLibrary);
			List<Tuple<IExternalType, IXmlPartRoot>> invalidDependenciesOfLibraryInstance = invalidDependencyCollector.GetInvalidDependencies(xrpRootStorage, copyVersionObjects);

			ICheckAndRepairOfInvalidExternals checkAndRepairOfInvalidExternals = CheckAndRepairTypeLibraryServiceProvider.CreateCheckAndRepairOfInvalidExternals(logger, repair);
			// A new invalid-externals object is created per call, bound to this logger and repair
			// flag.
			checkAndRepairOfInvalidExternals.CheckAndRepair(declaration, invalidDependenciesOfLibraryInstance, copyVersionObjects, version, insideTypeLibrary: isInTypeLibrary);
		}
		#endregion ICheckAndRepairOfTypeLibrary Members
	}
}

/*
 * Finds blocks that depend on a type library version and logs those whose interface accesses no
 * longer match the member names of the latest version. Check resolves the copy version element and
 * builds two structural views, one of the current block's interface and one of the latest visible
 * part's interface. For each dependent whose root parts contain the latest library root, it checks
 * the dependent's visible part against the first view and each linked actual block against the
 * second. Per block, it collects interface accesses whose id path begins with a usage's member id
 * path and strips that prefix. It then looks up the remainder in the view and compares names at
 * the tail of the access chain. The code only logs; nothing is changed.
 */
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.CommonServices.Library.Model;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.BlockInterface.Core.Storage;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary
{
	internal class CheckInterfaceAccessesOfTypeLibraryInDependingBlocks : ICheckInterfaceAccessesOfTypeLibraryInDependingBlocks
	{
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

		/// <summary>
		/// Initializes a new instance of the <see cref="CheckInterfaceAccessesOfTypeLibraryInDependingBlocks"/> class.
		/// </summary>
		/// <param name="checkAndRepairTypeLibraryServiceProvider">
		/// Provides services used to identify invalid accesses and fit them.
		/// </param>
		/// <exception cref="ArgumentNullException">
		/// <c>checkAndRepairTypeLibraryServiceProvider</c> is a <c>null</c> reference.
		/// </exception>
		internal CheckInterfaceAccessesOfTypeLibraryInDependingBlocks(ICheckAndRepairTypeLibraryServiceProvider checkAndRepairTypeLibraryServiceProvider)
		{
			CheckAndRepairTypeLibraryServiceProvider = checkAndRepairTypeLibraryServiceProvider ?? throw new ArgumentNullException("checkAndRepairTypeLibraryServiceProvider");
		}

		#region ICheckInterfaceAccessesOfTypeLibraryInDependingBlocks Members

		/// <summary>
		/// Check if the id path of calls have been changed.
		/// </summary>
		/// <param name="declaration">Declaration.</param>
		/// <param name="logger">The logger.</param>
		public void Check(IDeclaration declaration, IConsistencyLogger logger)
		{
			var currentBlock = declaration.CoreObject;
			// Without a copy version element there are no dependents to inspect, so the check ends
			// quietly.
			ICoreObject version = InterfaceObjectWrapper.GetCopyVersionElement(currentBlock, false, false);
			if (version == null)
			{
				return;
			}

			// The first visible part of the version is treated as the latest; its library root is
			// what each dependent's parts are searched for.
			var latestVisible = CoreObjectExtensionWrapper.GetFirstLinkedObject(version, ByCopyVersionObject.VisibleParts);
			var latestRoot = LibraryObjectWrapper.GetLibraryRootPart(latestVisible);

			// Built from the current block's interface and used for the dependents' visible parts;
			// both views have versioning checks disabled before any Find call.
			IMemberStructuralView lookupView =
				((IDeclaration)CoreObjectExtensionWrapper.GetIECPLObject(currentBlock).BlockInterface).CreateStructuralView(ViewElements.StructureBlockTypes);
			lookupView.DisableVersioningChecks = true;

			IMemberStructuralView actualView =
				((IDeclaration)CoreObjectExtensionWrapper.GetIECPLObject(latestVisible).BlockInterface).CreateStructuralView(ViewElements.StructureBlockTypes);
			actualView.DisableVersioningChecks = true;

			// Each dependent goes through the visible-part lookup, the root test and the index
			// test below on its own.
			IEnumerable<ICoreObject> dependingBlocks = LibraryObjectWrapper.GetDependentsForUpgrade(version);
			foreach (ICoreObject dependingBlock in dependingBlocks)
			{
				var visiblePart = CoreObjectExtensionWrapper.GetFirstLinkedObject(dependingBlock, ByCopyVersionObject.VisibleParts);
				var visibleRoot = LibraryObjectWrapper.GetLibraryRootPart(visiblePart);
				// A dependent without a library root aborts the whole check with
				// NotSupportedException naming the visible part, instead of skipping that
				// dependent.
				if (visibleRoot == null)
				{
					// Should be unreachable. If 'version' has visible parts there is at least one root.
					throw new NotSupportedException("missing lib root on type lib block " + CoreObjectExtensionWrapper.GetName(visiblePart));
				}

				// Position of the latest root among the parts of the dependent's root. A negative
				// value skips the dependent; otherwise the same index selects the external type
				// reference inside each checked block's storage.
				int subPartIndex = GetSubPartIndex(visibleRoot, latestRoot);
				if (subPartIndex >= 0)
				{
					// Check interface access of visible part
					CheckInterfaceAccessesInDependingBlock(visiblePart, lookupView, subPartIndex, logger.LogWrongCodeAccessDependingBlock);

					// Check interface access of all actual block
					foreach (ICoreObject actualBlock in CoreObjectExtensionWrapper.EnumerateLinkedObjects(dependingBlock, CoreObject.IsTypeOf))
					{
						// Actual blocks linked by IsTypeOf are checked against the latest
						// version's view and logged with their own action, separately from the
						// visible part.
						CheckInterfaceAccessesInDependingBlock(actualBlock, actualView, subPartIndex, logger.LogWrongCodeActualBlock);
					}
				}
			}
		}

		#endregion ICheckInterfaceAccessesOfTypeLibraryInDependingBlocks Members

		/// <summary>
		/// The caller treats a negative result as "latest root not among the parts"; the part
		/// collection is disposed once the index has been read.
		/// </summary>
		private int GetSubPartIndex(ICoreObject root, ICoreObject libraryRoot)
		{
			using (ICoreObjectCollection subParts = CoreObjectExtensionWrapper.GetParts(root))
			{
				return subParts.IndexOf(libraryRoot);
			}
		}

		/// <summary>
		/// Resolves the external type reference at subPartIndex in this block's storage and gathers
		/// matching accesses for every usage of it. The logAction runs at most once per block, when
		/// any name change is found.
		/// </summary>
		private void CheckInterfaceAccessesInDependingBlock(ICoreObject dependingBlock, IMemberView lookupView, int subPartIndex, Action<ICoreObject> logAction)
		{
			var declaration = CoreObjectExtensionWrapper.GetDeclaration(dependingBlock);
			IExternalType subPart = declaration.StorageManager.ExternalTypeInstanceManager.GetExternalTypeRef(subPartIndex);

			// Create ident manager to acccess interface accesses running through the blocks and collect the accesses.
			IIdentManagerExternal identManager = declaration.BlockLogicObject.IdentManager;
			// Idents are read only while this registration is active, which covers the complete
			// program structure recursively.
			using (identManager.Register(IdentManagerRegisterMode.AccessCompleteProgramStructureRecursive))
			{
				PEDictionary<IInterfaceAccess, uint[]> pathsToChange = new PEDictionary<IInterfaceAccess, uint[]>();
				foreach (Usage usage in subPart.Usages)
				{
					// Accesses from all usages are merged into one dictionary keyed by the access
					// object.
					pathsToChange.AddRange(GetInterfaceAccessesStartingWith(identManager, usage.MemberID));
				}
				if (DetectNameChanges(pathsToChange, lookupView))
				{
					logAction(dependingBlock);
				}
			}
		}

		private PEDictionary<IInterfaceAccess, uint[]> GetInterfaceAccessesStartingWith(IIdentManagerExternal identManager, MemberID memberId)
		{
			PEDictionary<IInterfaceAccess, uint[]> result = new PEDictionary<IInterfaceAccess, uint[]>();
			// Scans every IInterfaceAccess ident, including implicitly created ones; the usage's
			// member id only filters the results afterwards.
			IEnumerable<IIdent> accesses = identManager.GetIdentsByType(typeof(IInterfaceAccess), true, IdentSearchMode.AlsoImplicitlyCreatedIdents);
			foreach (IInterfaceAccess access in accesses)
			{
				// Accesses whose id path is null are skipped.
				uint[] accessIdPath = ((ISimaticStorage)access).IdPath;
				if (accessIdPath != null)
				{
					uint[] relativeIdPath = StartsWithIdPath(memberId.IdPathArray, accessIdPath);
					if (relativeIdPath != null)
					{
						result.Add(access, relativeIdPath);
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Returns the part of identIdPath after memberIdPath when memberIdPath is a strict prefix,
		/// else null. For example, member [3,1] and ident [3,1,7,2] give [7,2], while ident [3,1]
		/// (equal length) and ident [3,4,7] (mismatch) both give null.
		/// </summary>
		private uint[] StartsWithIdPath(uint[] memberIdPath, uint[] identIdPath)
		{
			if (identIdPath.Length > memberIdPath.Length)
			{
				for (int i = 0; i < memberIdPath.Length; i++)
				{
					if (memberIdPath[i] != identIdPath[i])
					{
						return null;
					}
				}
				int relativeLength = identIdPath.Length - memberIdPath.Length;
				uint[] relativeIdPath = new uint[relativeLength];
				Array.Copy(identIdPath, memberIdPath.Length, relativeIdPath, 0, relativeLength);
				return relativeIdPath;
			}
			return null;
		}

		/// <summary>
		/// Returns true at the first access whose relative path is found in the view and whose
		/// names differ; accesses with no matching member are ignored, and an empty dictionary
		/// gives false.
		/// </summary>
		private bool DetectNameChanges(PEDictionary<IInterfaceAccess, uint[]> result, IMemberView view)
		{
			if (result.Count == 0)
			{
				return false;
			}
			foreach (KeyValuePair<IInterfaceAccess, uint[]> pair in result)
			{
				// The relative path left after stripping the usage prefix is used directly as the
				// member id within the view.
				IMember member = view.Find(new MemberID(pair.Value));
				if (member != null)
				{
					IAccessObject[] accesses = pair.Key.AccessObjects;
					AccessPath path = member.AccessPath;
					if (DetectNameChange(accesses, path))
					{
						return true;
					}
				}
			}
			return false;
		}

		private bool DetectNameChange(IAccessObject[] accessObjects, AccessPath accessPath)
		{
			// Aligns the member's access path with the end of the access object chain. For
			// example, 4 access objects and depth 2 compare path[0] with objects[2] and path[1]
			// with objects[3].
			int offset = accessObjects.Length - accessPath.Depth;
			for (int i = 0; i < accessPath.Depth; i++)
			{
				if (accessPath[i].Name != accessObjects[offset + i].Name)
				{
					return true;
				}
			}
			return false;
		}
	}
}

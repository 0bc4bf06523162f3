/*
 * Sorts a core object into a BlockKind by testing its scope through the utilities facade in a
 * fixed order, where the first match wins. A project-scope object is a reference project, an
 * online project or an offline project. Otherwise the tests run through life list, library, memory
 * card context or file (both MC), micro memory card and the Welrator memory card. An object that
 * matches none of these but whose scope path starts with the "Persistence" scope type counts as an
 * online project. Anything else is Undefined.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.ClipboardService;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.Logic;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.Lang.Blocks.DOLExternal;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Utilities
{
	/// <summary>
	/// Provider for the block kind of a core object
	/// </summary>
	public static class BlockKindProvider
	{
		/// <summary>
		/// Provider for the type of a given core object
		/// </summary>
		/// <param name="workingContext">the working context</param>
		/// <param name="coreObject">the core object</param>
		/// <returns>the enum value of the block type of the core object in used editor</returns>
		public static BlockKind Inquire (IWorkingContext workingContext, ICoreObject coreObject) {
			if (workingContext == null) {
				throw new ArgumentNullException(nameof(workingContext));
			}

			if (coreObject == null) {
				throw new ArgumentNullException(nameof(coreObject));
			}

			if (IecplUtilitiesFacade.Instance.IsScopeProject(coreObject)) {
				// The reference-project test comes first, so a reference-project object that is
				// also not offline still reports ReferenceProject.
				if (IsFromReferenceProject(workingContext, coreObject)) {
					return BlockKind.ReferenceProject;
				} else if (IecplUtilitiesFacade.Instance.IsScopeNotOffline(coreObject)) {
					return BlockKind.OnlineProject;
				} else {
					return BlockKind.OfflineProject;
				}
			} else if (IecplUtilitiesFacade.Instance.IsScopeLifeList(coreObject)) {
				return BlockKind.Lifelist;
			} else if (IecplUtilitiesFacade.Instance.IsScopeLibrary(coreObject)) {
				return BlockKind.Library;
			} else if (IecplUtilitiesFacade.Instance.IsMemoryCardContext(coreObject)) {
				return BlockKind.MC;
			} else if (IecplUtilitiesFacade.Instance.IsScopeMemoryCardFile(coreObject)) {
				return BlockKind.MC;
			} else if (IecplUtilitiesFacade.Instance.IsMicroMemoryCardContext(coreObject)) {
				return BlockKind.MMC;
			} else if (IecplUtilitiesFacade.Instance.IsWelratorMemoryCardContext(coreObject)) {
				return BlockKind.SD;
			}

			// The object may not provide a scope service, so a null result falls through to
			// Undefined.
			var scopeProvider = (IObjectScopeProvider)coreObject.GetCoreService(typeof(IObjectScopeProvider));
			if (scopeProvider != null && scopeProvider.ScopePath.StartsWithScopeTypes(new List<string> { "Persistence" })) {
				return BlockKind.OnlineProject;
			}

			return BlockKind.Undefined;
		}
		
		private static bool IsFromReferenceProject(IWorkingContext workingContext, ICoreObject coreObject)
		{
			// An invalid object never counts as a reference project, so it falls through to the
			// online or offline check.
			if(!coreObject.IsValidObject()) {
				return false;
			}

			return ProjectStateHelper.IsFromReferenceProject(coreObject);
		}
	}
}

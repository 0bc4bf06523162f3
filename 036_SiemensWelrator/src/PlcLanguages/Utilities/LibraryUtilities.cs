using System;
using System.Linq;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.BusinessLogic;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Model.ProgUnit;

namespace Siemens.Welrator.PlcLanguages.Utilities
{
	/// <summary>
	/// Provides some support functionality for UDTs and programming units when used within a library.
	/// </summary>
	public static class LibraryUtilities
	{
        #region Interface and Class Definitions ********************************

		/// <summary>
		/// Determines whether the given <paramref name="coreObject"/> is actually the shell only (aka header) of a library
		/// unit/data element.
		/// </summary>
		/// <param name="coreObject">The object to be examined.</param>
		/// <returns>True, if the given <paramref name="coreObject"/> is a library unit/data element shell; otherwise, false.</returns>
		public static bool IsLibraryShellObject(this ICoreObject coreObject)
		{
			// Outside a library environment nothing can be a shell, so the upward search is
			// skipped.
			if (!IsLibraryElement(coreObject))
			{
				return false;
			}

			// Walks up from the object through parents and containers, stopping at the library
			// root. A shell is an object with no visible part anywhere on that path.
			ICoreObject visiblePart = TryFindLibraryPartAboveOrSelf(coreObject,
				IsVisiblePart);
			if (visiblePart == null)
			{
				// visible part cannot be found --> we're dealing with a library shell object
				return true;
			}

			// visible part found --> it is definitely no library shell
			return false;
		}

		/// <summary>
		/// Determines whether the given <paramref name="coreObject"/> is member of a library
		/// type/data element.
		/// No additional check is done to actually check whether the member is in a valid state,
		/// e.g. whether the underlying visible part still exists.
		/// </summary>
		/// <param name="coreObject">The object to be examined.</param>
		/// <returns>True, if the given <paramref name="coreObject"/> is member of a library
		/// type/data element</returns>
		public static bool IsLibraryElement(ICoreObject coreObject)
		{
			if (coreObject == null)
			{
				return false;
			}
			// Only the environment type of the object's context decides this. The object's own
			// state is not examined.
			return coreObject.Context.EnvironmentType == Automation.ObjectFrame.EnvironmentType.Library;
		}

		/// <summary>
		/// Determines whether the given <paramref name="controllerTarget"/> comes from a shell of a unit master copy.
		/// </summary>
		/// <param name="controllerTarget">The plc object to be examined.</param>
		/// <returns>True, if the given <paramref name="controllerTarget"/> is a shell of a unit master copy; otherwise, false.</returns>
		public static bool IsShellTargetOfUnitMasterCopy(this ICoreObject controllerTarget)
		{
			if (!IsLibraryShellObject(controllerTarget))
			{
				return false;
			}

			// The master copy is searched for only among the target and its ancestors. A null
			// result propagates through ?. to false below.
			ICoreObject masterCopy = TryFindLibraryPartAboveOrSelf(controllerTarget, c => c.IsTypeOf(LibraryMasterCopyData.FullName));
			var visibleParts = masterCopy?.GetLinkedObjects(CoreLibraryObject.VisibleParts)?.Cast<ICoreObject>();

			// All() is true for an empty sequence, so a master copy without visible parts counts
			// as a unit master copy. Null from either ?. step gives false.
			return visibleParts?.All(v => v.IsTypeOf(UnitData.FullName)) == true;
		}

		private static ICoreObject TryFindLibraryPartAboveOrSelf(ICoreObject coreObjectInLibrary, Func<ICoreObject, bool> predicate)
		{
			if (predicate == null)
			{
				throw new ArgumentNullException(nameof(predicate));
			}

			// The library root stops the recursion, so the search never leaves the library. Null
			// ends branches that have no parent.
			if (coreObjectInLibrary == null || coreObjectInLibrary.IsTypeOf(LibraryData.FullName))
			{
				return null;
			}
			else if (predicate(coreObjectInLibrary))
			{
				return coreObjectInLibrary;
			}

			// Parents are searched before the container relation. A match higher in the parent
			// chain wins over one reached via a container.
			ICoreObject parentObj = coreObjectInLibrary.GetParent();
			ICoreObject libraryPart = TryFindLibraryPartAboveOrSelf(parentObj, predicate);
			if (libraryPart != null)
			{
				return libraryPart;
			}

			// objects without a parent may still be linked to a container via a relation
			ICoreObject container = TryGetLinkedObject(coreObjectInLibrary, BaseDeviceItemData.Container);
			// Skips the container branch when it is the same object as the parent, which has
			// already been searched. When both are null, Equals(null, null) is true and the search
			// ends.
			if (!Equals(parentObj?.Id, container?.Id))
			{
				return TryFindLibraryPartAboveOrSelf(container, predicate);
			}
			return null;
		}

		private static ICoreObject TryGetLinkedObject(ICoreObject coreObject, RelationId relationId)
		{
			if (coreObject == null)
			{
				throw new ArgumentNullException(nameof(coreObject));
			}

			var rInfo = coreObject.Persistence.Meta.GetRelation(relationId);
			// GetLinkedObject is called only when the object's type declares the relation. Types
			// without it yield null instead of failing.
			if (!coreObject.GetObjectType().GetRelations().Cast<IRelationInfo>().Contains(rInfo))
			{
				return null;
			}

			return coreObject.GetLinkedObject(relationId);
		}

		private static bool IsVisiblePart(ICoreObject coreObjectInLibrary)
		{
			// An object counts as a visible part when the inverse visible-part link is set.
			return coreObjectInLibrary.GetLinkedObject(CoreLibraryObject.VisiblePartInverse) != null;
		}
        #endregion
    }
}

/*
 * Decides whether a declaration tied to a master copy in a type library still agrees with the
 * master copy it came from. Check returns true early whenever there is nothing to compare: no
 * library root part, a library object that is not a master copy, no user root part, equal
 * StructureModified values, or differing tracking GUIDs. Only when the structures differ under the
 * same tracking GUID does it follow the copy version element to the original master copy. It then
 * hands both declarations to CheckExternalTypeIdsAreEqual, whose answer becomes the result.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.CommonServices.Library.Model;

using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary.ExternalTypes;
using Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.Common;
using Siemens.Welrator.Lang.PLInternal.BlockInterface;

namespace Siemens.Welrator.Lang.BlockInterface.DOL.CheckAndRepair.TypeLibrary
{
    internal class CheckTrackingGuidOfTypeLibrary : ICheckTrackingGuidOfTypeLibrary
    {
        private ICheckAndRepairTypeLibraryServiceProvider CheckAndRepairTypeLibraryServiceProvider { get; }

        private IInterfaceObjectWrapper InterfaceObjectWrapper => CheckAndRepairTypeLibraryServiceProvider.InterfaceObjectWrapper;

        private ILibraryObjectWrapper LibraryObjectWrapper => CheckAndRepairTypeLibraryServiceProvider.LibraryObjectWrapper;

        private ICoreObjectExtensionWrapper CoreObjectExtensionWrapper => CheckAndRepairTypeLibraryServiceProvider.CoreObjectExtensionWrapper;

        private ICheckExternalTypeIdsAreEqual CheckExternalTypeIdsAreEqual => CheckAndRepairTypeLibraryServiceProvider.CheckExternalTypeIdsAreEqual;

        internal CheckTrackingGuidOfTypeLibrary(ICheckAndRepairTypeLibraryServiceProvider checkAndRepairTypeLibraryServiceProvider)
        {
            CheckAndRepairTypeLibraryServiceProvider = checkAndRepairTypeLibraryServiceProvider ?? throw new System.ArgumentNullException(nameof(checkAndRepairTypeLibraryServiceProvider));
        }

        public bool Check(IDeclaration declaration)
        {
            var userPart = declaration.CoreObject;
            var librarypart = LibraryObjectWrapper.GetLibraryRootPart(userPart);
            if (librarypart == null)
            {
                // Nothing to check ...
                return true;
            }

            var libraryInterfaceObject = InterfaceObjectWrapper.GetRootData(librarypart);
            if (!InterfaceModelHelper.Has(libraryInterfaceObject.Context, Model.Structures.InterfaceContext.IsMasterCopy))
            {
                // The library object isn't a master copy...
                return true;
            }

            var userRoot = CoreObjectExtensionWrapper.GetUserRootPart(userPart);

            if (userRoot == null)
            {
                // Nothing to check ...
                return true;
            }

            var interfaceObject = InterfaceObjectWrapper.GetRootData(userRoot);

            // Equal StructureModified values mean the interface structure matches the library
            // version, so no usage comparison is needed.
            if (interfaceObject.StructureModified == libraryInterfaceObject.StructureModified)
            {
                return true;
            }

            // A different tracking GUID means the two objects are not tracked as the same type, so
            // the comparison below does not apply and the check passes.
            if (interfaceObject.TrackingGuid != libraryInterfaceObject.TrackingGuid)
            {
                return true;
            }

            var copyVersionDeclaration = InterfaceObjectWrapper.GetCopyVersionElement(userPart, false, false);

            if (copyVersionDeclaration == null)
            {
                // can't happen
                return true;
            }

            // The first VisibleParts link of the copy version element leads to the master copy
            // object, whose declaration supplies the reference external types.
            var originalMasterCopy = CoreObjectExtensionWrapper.GetFirstLinkedObject(copyVersionDeclaration, ByCopyVersionObject.VisibleParts);

            var originalMasterCopyDeclaration = CoreObjectExtensionWrapper.GetDeclaration(originalMasterCopy);

            // Fails only when the user declaration has usages at some sub-part index that the
            // master copy lacks, outside the InOut and Temp sections.
            if (CheckExternalTypeIdsAreEqual.Check(declaration, originalMasterCopyDeclaration))
            {
                return true;
            }

            return false;
        }
    }
}

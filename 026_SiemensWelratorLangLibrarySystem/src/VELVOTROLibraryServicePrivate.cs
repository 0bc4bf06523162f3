/*
 * Adds controller-target operations to VELVOTROLibraryServiceInternal: cleaning up a target,
 * importing XML from a stream into it, and resolving a referenced object by name from a library
 * object. RetrieveActiveElementVersions takes element and library settings documents. It also
 * receives two Guid-to-Guid dictionaries from the caller, one named for active versions and one
 * for versions with conflicts.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.Lang.Library.SystemLibrary.DOL
{
  interface VELVOTROLibraryServicePrivate : VELVOTROLibraryServiceInternal
  {
    void CleanupControllerTarget(ICoreObject controllerTarget);

    void ImportXml(Stream stream, ICoreObject controllerTarget);

    void RetrieveActiveElementVersions(ICoreObject controllerTarget,
                                       XmlDocument elementSettingsDocument,
                                       XmlDocument librarySettingsDocument,
                                       IDictionary<System.Guid, System.Guid> activeElementVersions,
                                       IDictionary<System.Guid, System.Guid> activeElementVersionsWithConflicts);

    ICoreObject GetRefObject(ICoreObject libObj, string objName);
  }
}

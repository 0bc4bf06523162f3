/*
 * Picks the core object to export for a library version. A version in work uses the first instance
 * linked to it as its type, and any other version uses the main visible part of the version's own
 * core object.
 */
using System;
using System.Linq;
using Siemens.Automation.CommonServices.Library;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.BlockLogic;

namespace Siemens.Welrator.Lang.Openness.DOL.TypeLibrary.LibraryVersion
{
    internal static class VersionCoreObjectProviderForExport
    {
        internal static ICoreObject GetRequiredCoreObjectForExport(IVersionObject versionObject)
        {
            if (versionObject == null)
            {
                throw new ArgumentNullException(nameof(versionObject));
            }
            ICoreObject coreObjectForExport;
            if (versionObject.IsInWork())
            {
                // With no linked instance, FirstOrDefault and the ?. operator give null, which the
                // method returns.
                coreObjectForExport = versionObject.CoreObject.GetLinkedLogicObjects<IInstanceObject>(CoreObject.IsTypeOf).FirstOrDefault()?.CoreObject;
            }
            else
            {
                coreObjectForExport = IecplLibraryTypeHelper.GetMainVisiblePartOfVersionCoreObject(versionObject.CoreObject);
            }
            return coreObjectForExport;
        }
    }
}

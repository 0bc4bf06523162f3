/*
 * Helpers that find a system folder under a controller target and classify core objects by folder
 * status or by core subtype.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Load.DACPrivate.GroupStructure;
using Siemens.Welrator.Lang.SwTarget.Interfaces;

namespace Siemens.Welrator.Lang.Load.DAC.GroupStructure
{
    internal interface IGroupStructureHelper
    {
        ICoreObject GetIepclFolder(ICoreObject controllerTarget, string iepclSystemFolderIdentifier, bool throwOnError = true);
        bool IsFolder(ICoreObject coreObject);
        string GetCoreSubtype(ICoreObject coreObject);
    }
}

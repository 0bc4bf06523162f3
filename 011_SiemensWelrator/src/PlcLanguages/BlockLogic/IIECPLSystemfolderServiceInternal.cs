/*
 * Extends the system folder service with two additions: a check whether a folder is an application
 * resource folder, and cleanup of instruction proxies under a target scope.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.ParcableCode;

namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    internal interface IIECPLSystemfolderServiceInternal : IIECPLSystemfolderService 
    {        
        bool IsApplicationResourcefolder(ICoreObject folderObject);
        void CleanupInstructionProxies(ICoreObject targetScope);
    }
}

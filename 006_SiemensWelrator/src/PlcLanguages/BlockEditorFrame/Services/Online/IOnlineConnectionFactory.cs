/*
 * Supplies an IOnlineDevice for an IBlock, so code that needs online access to a block depends
 * only on this single Create method and the device type it returns.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.Lang.BlockHandling.DOLExternal.ModuleAssignment;
using Siemens.Welrator.Lang.Types.DOLExternal.BlockInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.Online
{
    public interface IOnlineConnectionFactory
    {
        IOnlineDevice Create(IBlock block);
    }
}

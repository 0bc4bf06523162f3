/*
 * Converts debug info in both directions: from a memento it yields a string, and from a string
 * plus an IFR manager it yields bytes. The external-header check comes in matching memento and
 * byte-array overloads. TryGetExternalBuffer follows the Try pattern and returns the buffer
 * through its out parameter.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.CommonServices;
using Siemens.Automation.CommonServices.PersistentLogging;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.CommonServices;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.Lang.Debug.DOLInternal
{
    public interface IDebugInfoFactoryCreator
    {
        string GetDebugInfoData(IDebugInfoMemento debugInfoMemento);
        bool IsExternalDebugInfoHeader(IDebugInfoMemento debugInfoMemento);
        bool TryGetExternalBuffer(IDebugInfoMemento debugInfoMemento, out string buffer);
        byte[] GetDebugInfoData(string debugInfo, Siemens.Welrator.PlcLanguages.BlockLogic.IFRManager ifrManager);
        bool IsExternalDebugInfoHeader(byte[] debugInfo);
    }
}

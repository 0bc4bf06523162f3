/*
 * Debug trace value that also exposes its underlying ITisValue.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.Welrator.PlcLanguages.TisServer;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    internal interface IInternalDebugTraceValue : IDebugTraceValue
    {
        ITisValue TisValue { get; }
    }
}

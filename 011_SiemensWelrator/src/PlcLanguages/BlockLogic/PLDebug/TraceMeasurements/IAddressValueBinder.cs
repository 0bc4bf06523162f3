/*
 * Declares binding a debug data address to a trace value, returning an append-job result.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements {

    internal interface IAddressValueBinder

    {

        AppendJobResult Bind(IDebugDataAddress dataAddress, out IDebugTraceValue debugTraceValue);

    }

}

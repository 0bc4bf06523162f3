/*
 * Extends the public trace measurement and header contracts with setters for client data, a large
 * buffer with its binder, and trace state.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug.TraceMeasurements {

    internal interface IInternalMeasurement : IDebugTraceMeasurement, IDebugTraceMeasurementHeader

    {

        void SetClientData(byte[] clientData);

        void SetLargeBuffer(ITraceResultBuffer largeBuffer, IAddressValueBinder binder);

        void SetTraceState(TraceState traceState);

    }

}

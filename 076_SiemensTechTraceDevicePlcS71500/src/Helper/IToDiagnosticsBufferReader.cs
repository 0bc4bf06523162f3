using Siemens.Welrator.Tech.TODiagnostics.BusinessLogic;

namespace Siemens.TechTrace.Device.Plc.S71500.Helper
{
    /// <summary>
    /// Provides standard methods for ToBufferReader.
    /// </summary>
    internal interface IToDiagnosticsBufferReader
    {
        /// <summary>
        /// Reads technology object diagnostic events from the buffer; Clear discards what has been
        /// read.
        /// </summary>
        void ReadEventsBuffer(ITODiagnosticsResultBuffer buffer);
        void Clear();
    }
}

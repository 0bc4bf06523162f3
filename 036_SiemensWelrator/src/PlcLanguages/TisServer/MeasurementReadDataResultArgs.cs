/*
 * Carries the outcome of a measurement data read: client bytes, a large result buffer and a trace
 * state. Only the three-value constructor fills these and reports TisResult.Success to the base.
 * The failure constructors set all three to null, so callers check the result first.
 */
namespace Siemens.Welrator.PlcLanguages.TisServer
{
    public class MeasurementReadDataResultArgs : MeasurementResultArgs
    {
        private byte[] m_clientData;

        private ITisTraceResultBuffer m_largeBuffer;

        private ITisTraceState m_traceState;

        /// <summary>
        /// Returns the stored array itself, so a caller's changes to it show up in later calls.
        /// </summary>
        public byte[] GetClientData()
        {
            return this.m_clientData;
        }

        public ITisTraceResultBuffer LargeBuffer
        {
            get
            {
                return this.m_largeBuffer;
            }
        }

        public ITisTraceState TraceState
        {
            get
            {
                return this.m_traceState;
            }
        }

        public MeasurementReadDataResultArgs(byte[] clientData, ITisTraceResultBuffer largeBuffer, ITisTraceState traceState)
            : base(TisResult.Success)
        {
            this.m_clientData = clientData;
            this.m_largeBuffer = largeBuffer;
            this.m_traceState = traceState;
        }

        public MeasurementReadDataResultArgs(TisResult result)
            : base(result)
        {
            this.m_clientData = null;
            this.m_largeBuffer = null;
            this.m_traceState = null;
        }

        public MeasurementReadDataResultArgs(long omsErrorCode)
            : base(omsErrorCode)
        {
            this.m_clientData = null;
            this.m_largeBuffer = null;
            this.m_traceState = null;
        }

        /// <summary>
        /// Hands both a result and an error code to the base, unlike the two single-argument
        /// failure constructors.
        /// </summary>
        public MeasurementReadDataResultArgs(TisResult result, long omsErrorCode)
            : base(result, omsErrorCode)
        {
            this.m_clientData = null;
            this.m_largeBuffer = null;
            this.m_traceState = null;
        }
    }
}

/*
 * Keeps a fixed-size ring history of monitored values. Append registers each address with the
 * underlying monitor job and gives it one slot array, and the first successful Append also
 * allocates a timestamp array shared by every address. Install sets polling at TimeSpan and the
 * cyclic poll event, then installs the job. Each ProcessJobResults call writes its timestamp and
 * every value's current raw buffer at m_Index and then advances the index modulo BufferSize.
 * GetValues rebuilds debug values from one slot.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PLDebug
{
    using System;
    using System.Collections.Generic;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainServices;
    using Siemens.Welrator.PlcLanguages.PLInterface;
    using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
    using Siemens.Welrator.PlcLanguages.TisServer;
    using TriggerEvent = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerEvent;
    using TriggerMode = Siemens.Welrator.PlcLanguages.PLInterface.PLDebug.TriggerMode;

    public class DebugTrendJob : DebugJob, IDebugTrendJob
    {
        /// <summary>
        /// A struct, so foreach yields copies. Writes through a copy still land because
        /// BufferValues is an array reference shared with the stored element.
        /// </summary>
        private struct RingBuffer
        {
            public IDebugDataAddress DataAddress;
            public ITisValue TisValue;
            public Byte[][] BufferValues;
        }

        /// <summary>
        /// Can only change before the first Append, because every slot array and m_Timestamps are
        /// sized from it.
        /// </summary>
        private UInt32 m_BufferSize;

        private UInt32 m_TimeSpan;

        /// <summary>
        /// Next slot to write. With the default size of 1000, index 999 advances to 1000 % 1000 =
        /// 0, wrapping back to the oldest slot.
        /// </summary>
        private UInt32 m_Index;

        private List<RingBuffer> m_RingBuffers;
        private DateTime[] m_Timestamps;

        public DebugTrendJob()
        {
            m_RingBuffers = new List<RingBuffer>();

            m_BufferSize = 1000;
            m_TimeSpan = 300;
            m_Index = 0;
        }

        public UInt32 BufferSize
        {
            get => m_BufferSize;
            set
            {
                if (m_RingBuffers.Count > 0)
                {
                    // Setting the size after an address exists throws instead of resizing the
                    // arrays.
                    throw new DebugServiceException("Can't set buffer size after appending addresses");
                }

                m_BufferSize = value;
            }
        }

        public UInt32 TimeSpan
        {
            get => m_TimeSpan;
            set => m_TimeSpan = value;
        }

        public UInt32 CurrentPos => m_Index;

        public AppendJobResult Append(IDebugDataAddress dataAddress)
        {
            if (dataAddress is null)
            {
                return AppendJobResult.ADDRESS_INVALID;
            }

            // Cast to the monitor job interface; a job of another kind throws
            // InvalidCastException.
            var tisMonitor = (ITisMonitorJob)TisJob;

            ITisValue tisValue = null;

            var result = tisMonitor.Append(((DebugDataAddress)dataAddress).GetTisDataAddressMonitor(), out tisValue);

            if (result != TisResult.S_OK)
            {
                if (result == TisResult.E_INITIALIZING)
                {
                    return AppendJobResult.INITIALIZING;
                }
                else
                {
                    return AppendJobResult.ERROR;
                }
            }

            var buffer = new RingBuffer();

            buffer.DataAddress = dataAddress;
            buffer.TisValue = tisValue;
            buffer.BufferValues = new Byte[m_BufferSize][];

            m_RingBuffers.Add(buffer);

            if (m_Timestamps is null)
            {
                // Created only once, so a later BufferSize change cannot resize it; BufferSize
                // already rejects changes once an address exists.
                m_Timestamps = new DateTime[m_BufferSize];
            }

            return AppendJobResult.S_OK;
        }

        /// <summary>
        /// index must be below BufferSize. Slots not yet written are null and skipped, so the
        /// result can hold fewer values than there are addresses.
        /// </summary>
        public IDebugValue[] GetValues(UInt32 index, out DateTime timeStamp)
        {
            timeStamp = m_Timestamps[index];

            DebugDevice device = Device as DebugDevice;

            List<DebugValue> values = new List<DebugValue>(m_RingBuffers.Count);

            foreach (RingBuffer ringBuffer in m_RingBuffers)
            {
                IDebugDataAddress dataAddress = ringBuffer.DataAddress;

                var buf = ringBuffer.BufferValues[index];

                if (buf != null)
                {
                    var value = (DebugValue)device.CreateDebugValue(buf);

                    value.DataAddress = dataAddress;

                    values.Add(value);
                }
            }

            return values.ToArray();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        /// <summary>
        /// The type argument is ignored; this job is always initialised as TREND.
        /// </summary>
        internal override void Init(DebugDevice device, JobType type)
        {
            base.Init(device, JobType.TREND);
        }

        public override void Install()
        {
            IMessageCell msg = Device.LegitimateConnection(JobType, true);
            if (msg != null)
            {
                SendErrorMessage(msg);
                return;
            }

            TisResult result = TisResult.S_OK;

            // TimeSpan is cast to Int32 as the polling period, and each failing step sends its
            // result and stops before installation.
            result = TisJob.Trigger.SetMode(TriggerMode.Polling, (Int32)TimeSpan);
            if (result != TisResult.S_OK)
            {
                SendErrorMessage(result);
                return;
            }

            result = TisJob.Trigger.SetEvent(TriggerEvent.CyclicExecutionPoll);
            if (result != TisResult.S_OK)
            {
                SendErrorMessage(result);
                return;
            }

            result = TisJob.Install();
            if (result != TisResult.S_OK)
            {
                SendErrorMessage(result);
                return;
            }
        }

        /// <summary>
        /// Uses the result's timestamp only. It stores each value's current raw buffer and
        /// overwrites the oldest slot once the ring is full: with a size of 3, results 1 to 4 land
        /// in slots 0, 1, 2, 0.
        /// </summary>
        internal override void ProcessJobResults(JobResultArgs args)
        {
            m_Timestamps[m_Index] = args.TimeStamp;

            foreach (RingBuffer ringBuffer in m_RingBuffers)
            {
                int dummy = 0;
                TisValueFlags valueFlags = 0;
                
                ringBuffer.BufferValues[m_Index] = ringBuffer.TisValue.GetBuffer(out dummy, out valueFlags);
            }

            m_Index++;
            m_Index %= m_BufferSize;
        }
    }
}

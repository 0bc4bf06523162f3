/*
 * Drains the buffers of a trace job into a file sample writer, one batch per buffer. WriteSample
 * pulls buffers until GetNextBuffer returns null. For each buffer, HandleBuffer reads every
 * sample's timestamp, and CheckSample validates it against the previously accepted sample.
 * CheckSample then builds a Sample from the values that GetSignalValues and GetSignalValue read.
 * Only a buffer whose samples all pass is handed to WriteSamples. The previous sample number,
 * timestamp and first-sample flag persist across buffers and calls, so continuity is also checked
 * across buffer boundaries, and a failed check stops reading on the job and raises OnError.
 */
using System;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.Lang.Debug.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.TechTrace.Editor.Interfaces.Sampling.External;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using Siemens.TechTrace.Device.Plc.S71500.Logic.Standard;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Ltt
{
    internal class FileSampleWriterWrapper
    {
        /// <summary>
        /// Raised when a sample fails validation, after StopReading has been issued on the job; it
        /// carries no data beyond the sender.
        /// </summary>
        public event EventHandler OnError;

        private readonly IDebugCommonTraceJob m_DebugLongTermTraceJob;
        private readonly ITraceConfigurationSignal[] m_Signals;
        private readonly IFileSampleWriter m_SampleWriter;
        private readonly IFeedbackService m_FeedbackService;
        /// <summary>
        /// Number and timestamp of the last sample that passed CheckSample; a failed check leaves
        /// them unchanged, so they keep describing the last good sample.
        /// </summary>
        private ulong m_PreviousSampleNumber;
        private ulong m_PreviousTimestamp;
        /// <summary>
        /// True until the first sample is accepted, because that sample has no predecessor to
        /// compare with; it is never reset, so validation applies for the wrapper's whole lifetime.
        /// </summary>
        private bool m_FirstSample;

        public FileSampleWriterWrapper(IDebugCommonTraceJob debugLongTermTraceJob, ITraceConfigurationSignal[] signals, IFileSampleWriter sampleWriter, IFeedbackService feedbackService)
        {
            m_DebugLongTermTraceJob = debugLongTermTraceJob;
            m_Signals = signals;
            m_SampleWriter = sampleWriter;
            m_FeedbackService = feedbackService;
            m_FirstSample = true;
        }

        /// <summary>
        /// Loops so that every buffer queued since the last call is written, in the order the job
        /// returns them; it does nothing when no buffer is pending.
        /// </summary>
        public void WriteSample()
        {
            ITraceResultBuffer traceResultBuffer;
            while ((traceResultBuffer = m_DebugLongTermTraceJob.GetNextBuffer()) != null)
            {
                HandleBuffer(traceResultBuffer);
            }
        }

        private void HandleBuffer(ITraceResultBuffer traceResultBuffer)
        {
            // The range is inclusive: FirstSample 10 and LastSample 14 give 5 samples, each
            // addressed by its zero-based position i within the buffer.
            ulong samplesCount = traceResultBuffer.LastSample - traceResultBuffer.FirstSample + 1;
            Editor.Interfaces.Sampling.External.ISample[] samples = new Editor.Interfaces.Sampling.External.ISample[samplesCount];
            for (ulong i = 0; i < samplesCount; ++i)
            {
                ulong sampleNumber = traceResultBuffer.FirstSample + i - 1;
                long sampleIndex = (long)i;
                traceResultBuffer.GetTimestampAt(sampleIndex, out ulong timestamp);

                // A failed sample abandons the whole buffer, so the samples already built are not
                // written, even though the previous-sample state has already moved on to them.
                if (!CheckSample(traceResultBuffer, samples, i, sampleNumber, sampleIndex, timestamp))
                {
                    return;
                }
            }

            // Reached only when every slot was filled, so the array handed over has no null
            // entries.
            m_SampleWriter.WriteSamples(samples);
        }

        /// <summary>
        /// Returns false only when validation fails; on success it stores the sample at slot i and
        /// advances the previous-sample state used by the next check.
        /// </summary>
        private bool CheckSample(ITraceResultBuffer traceResultBuffer, Editor.Interfaces.Sampling.External.ISample[] samples, ulong i, ulong sampleNumber, long sampleIndex, ulong timestamp)
        {
            // The very first sample is accepted unconditionally; after that, the shared
            // standard-trace helper compares this timestamp and number with the previous accepted
            // ones and is given the feedback service.
            bool validateSample = m_FirstSample ||
                DebugStandardTrace.Instance.ValidateSampleData(timestamp, sampleNumber, m_PreviousTimestamp, m_PreviousSampleNumber, m_FeedbackService);

            if (!validateSample)
            {
                m_DebugLongTermTraceJob.StopReading();
                OnError?.Invoke(this, EventArgs.Empty);
                return false;
            }

            // Cleared only once validation has passed; from here on, every sample goes through
            // ValidateSampleData.
            m_FirstSample = false;
            Editor.Interfaces.Sampling.ValueUnion[] signalValues = GetSignalValues(m_DebugLongTermTraceJob.DebugValueList, traceResultBuffer, sampleIndex);
            samples[i] = new Editor.Interfaces.Sampling.External.Sample(sampleNumber, timestamp, m_Signals, signalValues, true);
            m_PreviousSampleNumber = sampleNumber;
            m_PreviousTimestamp = timestamp;
            return true;
        }

        /// <summary>
        /// Walks the job's debug value list from SetToFirst until GetNext returns null, so value
        /// positions follow the list's iteration order; the array is sized from GetSize beforehand.
        /// </summary>
        private Editor.Interfaces.Sampling.ValueUnion[] GetSignalValues(IDebugValueList signals, ITraceResultBuffer traceResultBuffer, long sampleIndex)
        {
            int numberOfSignals = signals.GetSize();
            int signalIndex = 0;
            Editor.Interfaces.Sampling.ValueUnion[] signalValues = new Editor.Interfaces.Sampling.ValueUnion[numberOfSignals];
            // The same list is walked again for every sample, so the cursor is reset first.
            signals.SetToFirst();
            while (true)
            {
                IDebugValue debugSignal = signals.GetNext();
                if (debugSignal == null)
                {
                    break;
                }

                signalValues[signalIndex] = GetSignalValue(debugSignal, traceResultBuffer, sampleIndex);
                signalIndex++;
            }

            return signalValues;
        }

        /// <summary>
        /// Casts to IDebugTraceValue, which throws for any other implementation, then reads with
        /// the buffer accessor that matches the type class. Types of 8, 16 and 32 bits come back as
        /// int or uint and are cast to the declared width; for example, Int16 read as int -5
        /// becomes short -5. 64-bit types use the long or ulong accessors, and both real types are
        /// read as double, with Real32 narrowed to float.
        /// </summary>
        private Editor.Interfaces.Sampling.ValueUnion GetSignalValue(IDebugValue value, ITraceResultBuffer traceResultBuffer, long sampleIndex)
        {
            IDebugTraceValue signal = (IDebugTraceValue)value;
            switch (value.DataType)
            {
                case TypeClass.Bool:
                {
                    traceResultBuffer.GetBoolSampleAt(signal, sampleIndex, out bool boolValue);
                    return new Editor.Interfaces.Sampling.ValueUnion(boolValue);
                }

                case TypeClass.Byte:
                {
                    traceResultBuffer.GetUIntSampleAt(signal, sampleIndex, out uint byteValue);
                    return new Editor.Interfaces.Sampling.ValueUnion((byte)byteValue);
                }

                case TypeClass.Word:
                {
                    traceResultBuffer.GetUIntSampleAt(signal, sampleIndex, out uint wordValue);
                    return new Editor.Interfaces.Sampling.ValueUnion((ushort)wordValue);
                }

                case TypeClass.Int8:
                {
                    traceResultBuffer.GetIntSampleAt(signal, sampleIndex, out int int8Value);
                    return new Editor.Interfaces.Sampling.ValueUnion((sbyte)int8Value);
                }

                case TypeClass.Int16:
                {
                    traceResultBuffer.GetIntSampleAt(signal, sampleIndex, out int int16Value);
                    return new Editor.Interfaces.Sampling.ValueUnion((short)int16Value);
                }

                case TypeClass.Int32:
                {
                    traceResultBuffer.GetIntSampleAt(signal, sampleIndex, out int int32Value);
                    return new Editor.Interfaces.Sampling.ValueUnion((int)int32Value);
                }

                case TypeClass.Int64:
                {
                    traceResultBuffer.GetLongSampleAt(signal, sampleIndex, out long int64Value);
                    return new Editor.Interfaces.Sampling.ValueUnion(int64Value);
                }

                case TypeClass.UInt8:
                {
                    traceResultBuffer.GetUIntSampleAt(signal, sampleIndex, out uint uint8Value);
                    return new Editor.Interfaces.Sampling.ValueUnion((byte)uint8Value);
                }

                case TypeClass.UInt16:
                {
                    traceResultBuffer.GetUIntSampleAt(signal, sampleIndex, out uint uint16Value);
                    return new Editor.Interfaces.Sampling.ValueUnion((ushort)uint16Value);
                }

                case TypeClass.UInt32:
                {
                    traceResultBuffer.GetUIntSampleAt(signal, sampleIndex, out uint uint32Value);
                    return new Editor.Interfaces.Sampling.ValueUnion(uint32Value);
                }

                case TypeClass.UInt64:
                {
                    traceResultBuffer.GetULongSampleAt(signal, sampleIndex, out ulong uint64Value);
                    return new Editor.Interfaces.Sampling.ValueUnion(uint64Value);
                }

                case TypeClass.Real32:
                {
                    traceResultBuffer.GetDoubleSampleAt(signal, sampleIndex, out double real32Value);
                    return new Editor.Interfaces.Sampling.ValueUnion((float)real32Value);
                }

                case TypeClass.Real64:
                {
                    traceResultBuffer.GetDoubleSampleAt(signal, sampleIndex, out double real64Value);
                    return new Editor.Interfaces.Sampling.ValueUnion(real64Value);
                }

                case TypeClass.DWord:
                {
                    traceResultBuffer.GetUIntSampleAt(signal, sampleIndex, out uint dWordValue);
                    return new Editor.Interfaces.Sampling.ValueUnion(dWordValue);
                }

                case TypeClass.LWord:
                {
                    traceResultBuffer.GetULongSampleAt(signal, sampleIndex, out ulong lWordValue);
                    return new Editor.Interfaces.Sampling.ValueUnion(lWordValue);
                }

                // Time and date types pass on their raw integers unconverted; only DATE is
                // narrowed to 16 bits.
                case TypeClass.TIME_OF_DAY:
                {
                    traceResultBuffer.GetUIntSampleAt(signal, sampleIndex, out uint timeOfDayValue);
                    return new Editor.Interfaces.Sampling.ValueUnion(timeOfDayValue);
                }

                case TypeClass.TIME:
                {
                    traceResultBuffer.GetUIntSampleAt(signal, sampleIndex, out uint timeValue);
                    return new Editor.Interfaces.Sampling.ValueUnion(timeValue);
                }

                case TypeClass.DATE_AND_LTIME:
                {
                    traceResultBuffer.GetULongSampleAt(signal, sampleIndex, out ulong dateAndLTimeValue);
                    return new Editor.Interfaces.Sampling.ValueUnion(dateAndLTimeValue);
                }

                case TypeClass.DATE:
                {
                    traceResultBuffer.GetUIntSampleAt(signal, sampleIndex, out uint dateValue);
                    return new Editor.Interfaces.Sampling.ValueUnion((ushort)dateValue);
                }

                case TypeClass.LTIME:
                {
                    traceResultBuffer.GetULongSampleAt(signal, sampleIndex, out ulong lTimeValue);
                    return new Editor.Interfaces.Sampling.ValueUnion(lTimeValue);
                }

                case TypeClass.LTIME_OF_DAY:
                {
                    traceResultBuffer.GetULongSampleAt(signal, sampleIndex, out ulong lTimeOfDayValue);
                    return new Editor.Interfaces.Sampling.ValueUnion(lTimeOfDayValue);
                }

                // Any type class not listed yields NaN with the false flag instead of throwing, so
                // an unsupported signal still fills its slot.
                default:
                    return new Editor.Interfaces.Sampling.ValueUnion(double.NaN, false);
            }
        }
    }
}

/*
 * Shared helpers for standard debug trace jobs. They order trace signals, resolve a debug trace
 * value for a configured signal and register it as a trace signal. They also copy one sample from
 * the debug result buffer into a sample writer and check consecutive sample timestamps and
 * indexes.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.TechTrace.Device.Plc.Interfaces;
using Siemens.TechTrace.Device.Plc.Interfaces.Strategy;
using Siemens.TechTrace.Editor.Interfaces.Sampling;
using Siemens.Automation.CommonServices;
using System.Collections.Generic;
using System;

namespace Siemens.TechTrace.Device.Plc.S71500.Logic.Standard
{
    /// <summary>
    /// Common logic for debug specific trace jobs
    /// </summary>
    internal interface IDebugStandardTrace
    {
        /// <summary>
        /// Has the shape of Comparison&lt;TraceSignal&gt;, so it can be passed to
        /// List&lt;TraceSignal&gt;.Sort.
        /// </summary>
        int CompareTraceSignals(TraceSignal x, TraceSignal y);
        bool TransferSampleValue(ITraceSampleWriter targetTraceSampleWriter, TraceSignal debugTraceSignal, ITraceResultBuffer sourceDebugBuffer, long sampleIndex);
        /// <summary>
        /// The caller supplies the delegate that turns a data address into a trace value, so that
        /// lookup is left to the caller.
        /// </summary>
        IDebugTraceValue GetDebugTraceValue(DebugDeviceProvider debugDeviceProvider, DeviceConfigurationSignal signal, Func<IDebugDataAddress, IDebugTraceValue> getDebugTraceValue);

        void AddDebugTraceSignal(ITraceSampleProvider traceSampleProvider, IDebugTraceValue debugTraceValue, DeviceConfigurationSignal signal, IList<TraceSignal> debugTraceSignals);

        /// <summary>
        /// Generic over comparable timestamp and index types, so one check works for any such pair;
        /// problems can be reported through the feedback service.
        /// </summary>
        bool ValidateSampleData<TTimestamp, TSampleNumber>(
            TTimestamp currentTimeStamp,
            TSampleNumber currentSampleIndex, 
            TTimestamp previousSampleTimestamp,
            TSampleNumber previousSampleIndex, 
            IFeedbackService feedbackService)

            where TTimestamp : IComparable<TTimestamp>
            where TSampleNumber : IComparable<TSampleNumber>;
    }
}

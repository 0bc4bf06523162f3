/*
 * Describes a trace device: its core object and name, its limits on jobs, signals and large buffer
 * size, and whether it supports persistent traces and technology object event recording. It also
 * raises events when this information changes, when library element deletion begins or ends, and
 * on PLC exchange undo or redo.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;

namespace Siemens.TechTrace.Device.Plc.S71500
{
    internal interface ITraceDeviceInformation
    {
        ICoreObject CoreObject { get; }
        string DeviceName { get; }
        uint MaxNumberOfJobs { get; }
        int MaxNumberOfSignals { get; }
        uint LargeBufferSizeAvailable { get; }
        bool SupportsPersistentTraces { get; }
        bool SupportsToEventRecording { get; }
        event EventHandler TraceDeviceInformationChanged;
        event EventHandler BeginLibElementDeletedEvent;
        event EventHandler EndLibElementDeletedEvent;
        event EventHandler PlcExchangeUndoRedoEvent;
    }
}

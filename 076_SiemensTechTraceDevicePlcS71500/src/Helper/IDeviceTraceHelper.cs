/*
 * Maps a debug trace state, an active flag and a trigger configuration to a job state, and derives
 * a trace time that may update activationTime through its ref parameter.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.PLDebug;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;

namespace Siemens.TechTrace.Device.Plc.S71500.Helper
{
    internal interface IDeviceTraceHelper
    {
        TraceJobState HandleTraceState(TraceState jobTraceState, bool jobIsActive, DeviceConfigurationTrigger configurationTrigger);

        ulong HandleTraceTime(TraceState jobTraceState, ulong timeStamp, bool isImmediatelyTrigger, ref ulong activationTime);

    }
}

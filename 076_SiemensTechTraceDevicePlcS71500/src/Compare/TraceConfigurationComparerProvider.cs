/*
 * Hands out trace configuration comparers for this device by compare mode. It keeps the working
 * context and device information and passes both into each comparer it creates.
 */
using Siemens.Automation.Basics;
using Siemens.TechTrace.Device.Plc.S71500.Compare.Ltt;
using Siemens.TechTrace.Device.Plc.S71500.Compare.Standard;
using Siemens.TechTrace.Editor.Interfaces.Strategy;
using Siemens.TechTrace.Editor.Interfaces.Strategy._Enums;
using Siemens.TechTrace.Editor.Interfaces.TraceManagement;
using System.Collections.Generic;

namespace Siemens.TechTrace.Device.Plc.S71500.Compare;

internal class TraceConfigurationComparerProvider : ITraceConfigurationComparerProvider
{
    private readonly IWorkingContext m_WorkingContext;
    private readonly ITraceDeviceInformation m_DeviceInformation;

    public TraceConfigurationComparerProvider(IWorkingContext workingContext, ITraceDeviceInformation deviceInformation)
    {
        m_WorkingContext = workingContext;
        m_DeviceInformation = deviceInformation;
    }

    /// <summary>
    /// Implemented explicitly, so callers reach it through the interface. Each call builds a new
    /// comparer for the Standard or Ltt mode; any other mode returns false with a null comparer.
    /// </summary>
    bool ITraceConfigurationComparerProvider.TryGetComparer(TraceCompareMode traceCompareMode, out IEqualityComparer<ITraceConfigurationReadOnly>? comparer)
    {
        switch (traceCompareMode)
        {
            case TraceCompareMode.Standard:
                comparer = new StandardConfigurationComparer(m_WorkingContext, m_DeviceInformation);
                return true;
            case TraceCompareMode.Ltt:
                comparer = new LttConfigurationComparer(m_WorkingContext, m_DeviceInformation);
                return true;
            default:
                comparer = null;
                return false;
        }
    }
}

using Siemens.TechTrace.Editor.Interfaces.Strategy;

namespace Siemens.TechTrace.Device.Plc.Interfaces
{
    /// <summary>
    /// The trace parameters of a controller: its limits and the number of trace and conditional jobs installed on it.
    /// </summary>
    internal interface VelvoTroDeviceTraceParameter : IDeviceTraceParameters
    {
    }
}

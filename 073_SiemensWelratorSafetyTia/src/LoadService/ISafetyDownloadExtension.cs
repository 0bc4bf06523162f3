/*
 * Safety extension that writes OPC UA configuration telemetry for an F CPU and a config object and
 * returns a bool.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal interface ISafetyDownloadExtension : ISafetyExtension
    {
        bool WriteOpcUaConfigurationTelemetry(IFCpu fCpu, HwConfiguration.Basics.Basics.IConfigBase configBase);
    }
}

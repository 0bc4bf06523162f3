/*
 * Answers yes-or-no questions about one station's hardware: whether PROFINET IO devices, PROFIBUS
 * DP slaves, diagnostic repeaters, AS-i components or modules with channels exist, and whether a
 * web server is supported; Init takes a service provider.
 */
using System;
using Siemens.Welrator.Rse.Interfaces.Adapter;

namespace Siemens.Welrator.Rse.Interfaces.Logic.Services
{
    public interface IMessageTypeInformationProvider
    {
        void Init(IServiceProvider serviceProvider);

        bool ExistModuleWithChannels(IStation station);

        bool ExistProfibusDPSlave(IStation station);

        bool ExistProfibusDBSlaveModuleWithChannels(IStation station);

        bool ExistDiagnosticRepeater(IStation station);

        bool ExistPNIODevice(IStation station);

        bool ExistPNIODeviceModuleWithChannels(IStation station);

        bool ExistPNIOModuleMaintenance(IStation station);

        bool ExistPNIOModuleMaintenanceModuleWithChannels(IStation station);

        bool ExistAsiComponent(IStation station);

        bool IsWebServerSupported(IStation station);
    }
}

namespace Siemens.Welrator.HwConfiguration.PNFunctions.RSI
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

    /// <summary>
    /// Communication of an IO device without IP (RSI): which service protocols an interface can
    /// use and has enabled, whether RSI is in use between a controller and a device, and the
    /// node's setting to ignore its IP settings.
    /// </summary>
    public interface IRsiIplessCommunication
    {
        List<PnIoSupportedServiceProtocols> GetEnabledServiceProtocols(ICoreObject interfaceSubmodule);

        List<PnIoSupportedServiceProtocols> GetPossibleServiceProtocols(ICoreObject interfaceSubmodule);

        List<PnIoSupportedServiceProtocols> GetPossibleServiceProtocols(IConfigBase interfaceSubmodule);

        bool IsIplessCommunicationActive(ICoreObject controllerInterfaceSubmodule, ICoreObject deviceInterfaceSubmodule);

        bool IsRsiActive(ICoreObject controllerInterfaceSubmodule, ICoreObject deviceInterfaceSubmodule);

        bool IsRsiContainedInEnabledProtocols(ICoreObject controllerInterfaceSubmodule, ICoreObject deviceInterfaceSubmodule);

        bool IsRsiContainedInEnabledProtocols(ICoreObject interfaceSubmodule);

        bool IsRsiProtocolEnabled(ICoreObject controllerInterfaceSubmodule, ICoreObject deviceInterfaceSubmodule);

        bool IsUseRsiProtocolSupported(ICoreObject interfaceSubmodule);

        bool IsUseRsiProtocolSupported(IConfigBase interfaceSubmodule);

        bool GetIgnoreIpSettings(ICoreObject node);

        void SetIgnoreIpSettings(ICoreObject node);

        void ChangeCommunicationWithoutIP(ICoreObject node, bool value);
    }
}

namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Gets the property adapter of the communication protocol between a device interface and its controller interface.</summary>
    public interface IRsiCommProtocolPropertyAdapterCommand : IBaseCommand
    {
        IRsiCommProtocolPropertyAdapterCommandItem GetRsiCommProtocolPropertyAdapterCommandItem(ICoreObject deviceInterfaceSubmodule, ICoreObject controllerInterfaceSubmodule);
    }
}

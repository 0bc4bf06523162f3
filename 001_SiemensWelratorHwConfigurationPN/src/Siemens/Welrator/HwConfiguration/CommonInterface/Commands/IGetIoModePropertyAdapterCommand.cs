namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Gets the property adapter of the IO mode of interface submodules.</summary>
    public interface IGetIoModePropertyAdapterCommand : IBaseCommand
    {
        IGetIoModePropertyAdapterCommandItem AddCommandItem(ICoreObject interfaceSubmodule);
    }
}

namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;

    /// <summary>Gets the property adapters of the shared access of device items and of local transfer areas.</summary>
    public interface IGetSharedAccessPropertyAdapterCommand : IBaseCommand
    {
        IGetSharedAccessPropertyAdapterCommandItem AddGetSharedAccessPropertyAdapterCommandItem(ICoreObject deviceItem);

        IGetSharedDevicePropertyAdaptersCommandItem AddGetSharedDevicePropertyAdaptersCommandItem(ICoreObject localTransferArea);
    }
}

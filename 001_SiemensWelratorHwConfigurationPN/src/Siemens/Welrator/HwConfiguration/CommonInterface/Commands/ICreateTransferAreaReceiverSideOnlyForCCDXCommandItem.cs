namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    /// <summary>Creates only the receiver side of an existing transfer area.</summary>
    public interface ICreateTransferAreaReceiverSideOnlyForCCDXCommandItem : IBaseCommandItem
    {
    }
}

namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;

    /// <summary>Creates one transfer area; it is there after execution.</summary>
    public interface ICreateTransferAreasForCCDXCommandItem : IBaseCommandItem
    {
        ICcdxTransferAreaDTO TransferArea { get; }
    }
}

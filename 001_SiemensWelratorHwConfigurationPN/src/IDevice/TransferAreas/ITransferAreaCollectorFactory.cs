namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>Creates the transfer area collector that fits the model of an I-device.</summary>
    internal interface ITransferAreaCollectorFactory
    {
        ITransferAreaCollector Create(ModelType modelType);
    }
}

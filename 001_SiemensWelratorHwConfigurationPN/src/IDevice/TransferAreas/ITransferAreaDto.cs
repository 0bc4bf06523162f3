namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>A transfer area of an I-device: its name, communication type, whether it is isochronous, and its local and remote side (either may be null).</summary>
    public interface ITransferAreaDto
    {
        string Name { get; }

        int CommunicationType { get; }

        bool IsIsochronous { get; }

        ITransferAreaSiteDto Local { get; }

        ITransferAreaSiteDto Remote { get; }
    }
}

using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>Builds the description of an I-device transfer area from its local and remote object; null when both are null.</summary>
    internal interface ITransferAreaDtoBuilder
    {
        ITransferAreaDto Create(ICoreObject localTransferArea, ICoreObject remoteTransferArea);
    }
}

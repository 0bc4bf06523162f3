using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>Makes the DTO of a gateway's transfer area and links the DTOs of partner areas.</summary>
    internal interface ITransferAreaGatewayDtoBuilder
    {
        ITransferAreaGatewayDto Create(ICoreObject deviceMod, ICoreObject interfaceMod, ICoreObject localTransferArea, ICoreObject partnerTransferArea);

        void SetPartnerTransferArea(ITransferAreaGatewayDto dto, ITransferAreaGatewayDto partnerTransferDto);
    }
}

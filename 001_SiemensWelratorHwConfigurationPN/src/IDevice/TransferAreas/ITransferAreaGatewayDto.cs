using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>
    /// A transfer area of a gateway device (a PN/PN coupler or an I-device) as it is handed out: where it is, its
    /// kind and size, the master it is assigned to with its addresses, and the transfer area of its partner.
    /// </summary>
    public interface ITransferAreaGatewayDto
    {
        ObjectId ID_Gateway_Device { get; }
        ObjectId ID_Interface { get; }
        ObjectId ID_LocalTransferArea { get; }
        ObjectId ID_AssignedMaster { get; }
        ICoreContext CoreContext { get; }
        string Name { get; }
        TransferTypes TransferAreaType { get; }
        bool IsIOxSGood { get; }
        int InBytes { get; }
        int OutBytes { get; }
        int Slotnumber { get; }
        int Subslotnumber { get; }
        bool IsLocalTransferArea { get; }
        bool IsIsochron { get; }
        DxDevice.ITransferAreaAddressParameters InAddress { get; }
        DxDevice.ITransferAreaAddressParameters OutAddress { get; }
        ITransferAreaGatewayDto PartnerTransferArea { get; }
    }
}

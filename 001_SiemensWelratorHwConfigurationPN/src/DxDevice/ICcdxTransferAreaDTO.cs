namespace Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice
{
    using System.Collections.Generic;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.Constants;

    /// <summary>
    /// A transfer area of direct data exchange between CPUs: its name, the CPU it belongs to, its
    /// direction, ids and addresses, and the transfer areas on the partner CPUs.
    /// </summary>
    public interface ICcdxTransferAreaDTO
    {
        string Name { get; }

        string ControllerTargetName { get; }

        TransferAreaIoType IoType { get; }

        int DataID { get; }

        int CommunicationType { get; }

        int InterfacePositionNumber { get; }

        IEnumerable<ICcdxTransferAreaDTO> PartnerTransferAreas { get; }

        bool IsIsochronous { get; }

        ITransferAreaAddressParameters InputAddressParameters { get; }

        ITransferAreaAddressParameters OutputAddressParameters { get; }
    }
}

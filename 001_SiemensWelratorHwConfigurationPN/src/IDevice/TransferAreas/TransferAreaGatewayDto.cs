/*
 * Carries the data of one gateway transfer area from the code that fills it to the code that reads
 * it. It has no logic, and every property can be read and written at any time. The input and
 * output sides keep their own address parameters, and PartnerTransferArea lets one area refer to
 * another of the same type.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.TransferAreas
{
    /// <summary>A transfer area of a gateway device, as the gateway DTO builder fills it.</summary>
    internal class TransferAreaGatewayDto : ITransferAreaGatewayDto
    {
        public ObjectId ID_Gateway_Device { get; set; }
        public ObjectId ID_Interface { get; set; }
        public ObjectId ID_LocalTransferArea { get; set; }
        public ObjectId ID_AssignedMaster { get; set; }
        public ICoreContext CoreContext { get; set; }
        public string Name { get; set; }
        public TransferTypes TransferAreaType { get; set; }
        public bool IsIOxSGood { get; set; }
        public int InBytes { get; set; }
        public int OutBytes { get; set; }
        public int Slotnumber { get; set; }
        public int Subslotnumber { get; set; }
        /// <summary>
        /// Set separately from ID_LocalTransferArea; nothing here keeps the two in agreement.
        /// </summary>
        public bool IsLocalTransferArea { get; set; }
        public bool IsIsochron { get; set; }
        public ITransferAreaAddressParameters InAddress { get; set; }
        public ITransferAreaAddressParameters OutAddress { get; set; }
        public ITransferAreaGatewayDto PartnerTransferArea { get; set; }
    }
}

/*
 * Declares the contract for queueing transfer-area creations: three overloads work from sender and
 * receiver interface submodules, one from two CPUs, and one adds only a receiver side.
 */
namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;

    /// <summary>Creates transfer areas for direct data exchange between two CPUs.</summary>
    public interface ICreateTransferAreasForCCDXCommand : IBaseCommand
    {
        /// <summary>Whether a given name may be changed to make it unique.</summary>
        bool TreatNameAsProposal { get; set; }

        /// <summary>
        /// Passes only the two interface submodules, with no name or length given.
        /// </summary>
        ICreateTransferAreasForCCDXCommandItem AddCreateTransferAreasForCCDXCommandItem(IConfigBase senderInterfaceSubModule, IConfigBase receiverInterfaceSubModule);

        /// <summary>
        /// Adds a name, which TreatNameAsProposal decides may be altered.
        /// </summary>
        ICreateTransferAreasForCCDXCommandItem AddCreateTransferAreasForCCDXCommandItem(IConfigBase senderInterfaceSubModule, IConfigBase receiverInterfaceSubModule, string name);

        /// <summary>
        /// Adds a length as well as the name.
        /// </summary>
        ICreateTransferAreasForCCDXCommandItem AddCreateTransferAreasForCCDXCommandItem(IConfigBase senderInterfaceSubModule, IConfigBase receiverInterfaceSubModule, string name, int length);

        /// <summary>
        /// Works on the two CPUs instead of their interface submodules, with name and length both
        /// required.
        /// </summary>
        ICreateTransferAreasForCCDXCommandItem AddCreateItem(string transferAreaName, ICoreObject senderCpu, ICoreObject receiverCpu, int length);

        /// <summary>
        /// Takes an existing sender-side transfer area and adds only its counterpart on the
        /// receiver CPU.
        /// </summary>
        ICreateTransferAreaReceiverSideOnlyForCCDXCommandItem AddCreateReceiverOnlyItem(ICcdxTransferAreaDTO senderTransferArea, ICoreObject receiverCpu);
    }
}

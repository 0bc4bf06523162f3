/*
 * Declares the contract for queueing deletions of direct-data-exchange transfer areas, one item
 * per call.
 */
namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;

    /// <summary>Deletes transfer areas of direct data exchange.</summary>
    public interface IDeleteTransferAreasForCCDXCommand : IBaseCommand
    {
        /// <summary>
        /// Names the transfer area and the CPU it is removed from.
        /// </summary>
        IDeleteTransferAreasForCCDXCommandItem AddDeleteTransferAreasForCCDXCommandItem(ICcdxTransferAreaDTO transferArea, ICoreObject cpu);
    }
}

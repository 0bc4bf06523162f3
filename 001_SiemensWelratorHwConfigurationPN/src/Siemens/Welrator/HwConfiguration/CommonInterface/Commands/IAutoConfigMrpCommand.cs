/*
 * Declares the contract for automatic ring configuration, where each call queues one item for a
 * subnet and ring.
 */
namespace Siemens.Welrator.HwConfiguration.CommonInterface.Commands
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp;

    /// <summary>Configures media-redundancy rings of a subnet automatically.</summary>
    public interface IAutoConfigMrpCommand : IBaseCommand
    {
        /// <summary>
        /// Each call adds one item, and the returned item is the handle for reading the outcome
        /// later.
        /// </summary>
        IAutoConfigMrpCommandItem AddAutoConfigMrpCommandItem(ICoreObject subnet, IMrpRing currentRing);
    }
}

using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
    /// <summary>
    /// Handles the distributor id when a device is exchanged.
    /// </summary>
    internal interface IDistributorIDExchangeHelper
    {
        /// <summary>
        /// Handles an exchange to a device which does not support the distributor id.
        /// </summary>
        /// <param name="exchangeActionData">The exchange action data.</param>
        /// <param name="exchangeActionManager">The exchange action manager.</param>
        void HandleDistributorIDNotSupportedExchange(IExchangeActionData exchangeActionData, IActionManager exchangeActionManager);
    }
}

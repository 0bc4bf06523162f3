/*
 * During a check-only exchange, tests whether the successor port supports the source port's
 * Ethernet medium/duplex value. If it does not, logs detailed feedback naming the port and the
 * successor's default setting. HandlePortExchangePreCheck reads the current object and its roles
 * from the shared action data. PreCheckSupportedMediumDuplexValue then compares the values through
 * the port utility. Only feedback is written; the project is not changed.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.Facades;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions._MetaData;
using Siemens.Welrator.HwConfiguration.PNFunctions._MetaData._xmlClasses;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port.PNBasic
{
    internal class PnBasicPortExchangeHelper
    {
        private readonly IItemizedActionData _mExchangeActionData;
        private readonly IActionManager _mExchangeActionManager;
        private readonly IPortUtility mPortUtility;

        internal PnBasicPortExchangeHelper(IItemizedActionData exchangeActionData,
            IActionManager exchangeActionManager,
            IPortUtility portUtility = null)
        {
            _mExchangeActionData = exchangeActionData;
            _mExchangeActionManager = exchangeActionManager;
            // A null portUtility falls back to PortUtilityFacade, so callers can supply a
            // substitute.
            mPortUtility = portUtility ?? new PortUtilityFacade();
        }

        internal void HandlePortExchangePreCheck()
        {
            var sourcePort = _mExchangeActionData.CurrentObject;
            var currentRole = _mExchangeActionData.GetRoles(sourcePort);

            // Outside check-only mode nothing is checked or logged.
            if (!_mExchangeActionManager.IsCheckOnly)
            {
                return;
            }

            if ((currentRole & ActionObjectRoles.Successor) != 0)
            {
                // The cast assumes the first successor item is an exchange item; its
                // TemporaryObject is the port compared against.
                var targetPort = (_mExchangeActionData.GetFirstItem(sourcePort, ActionObjectRoles.Successor) as IActionDataExchangeItem).TemporaryObject;
                PreCheckSupportedMediumDuplexValue(sourcePort, targetPort);
            }
        }

        private void PreCheckSupportedMediumDuplexValue(IConfigObject currentPort, IConfigBase targetPort)
        {
            // The uint attribute is narrowed to a byte, keeping only its low 8 bits, so 261
            // becomes 5.
            byte currentMediumDuplexValue = (byte)Common.Utility.GetAttribute<uint>(currentPort, "PnEthernetMediumDuplex");

            if (!mPortUtility.IsMediumDuplexValueSupported(currentMediumDuplexValue, (IConfigObject)targetPort))
            {
                // The message reports the successor's default medium/duplex name, not the
                // unsupported current value.
                uint defaultMediumDuplex = mPortUtility.GetMediumDuplexDefaultValue((IConfigObject)targetPort);
                string mediumDuplexName = mPortUtility.GetMediumDuplexName((IConfigObject)targetPort, defaultMediumDuplex);
                string currentPortName = mPortUtility.GetPortName(currentPort);

                _mExchangeActionData.FeedbackContext.Log(
                    _MetaData.Features.PNFunctionsPortFeedback,
                    _MetaData.Messages.PORT_MEDIUM_DUPLEX_CHANGED,
                    DisplayStrategy.Detailed,
                    new MessageCellParameters(null, currentPortName, mediumDuplexName));
            }
        }
    }
}

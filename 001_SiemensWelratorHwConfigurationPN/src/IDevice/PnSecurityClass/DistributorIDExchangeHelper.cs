/*
 * Warns the user when exchanging an interface changes whether a distributor ID is supported.
 * During a check-only exchange, for the current object in its source role, it compares support on
 * two sides. The existing target is judged by its own PnIoVersion attribute, and the temporary
 * replacement by the PnIoVersion passed in the exchange's custom arguments. When the two differ,
 * it logs a gained or lost message naming the replacement.
 */
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass
{
	internal class DistributorIDExchangeHelper : IDistributorIDExchangeHelper
	{
		public void HandleDistributorIDNotSupportedExchange(IExchangeActionData exchangeActionData, IActionManager exchangeActionManager)
		{
			IConfigBase currentObject = exchangeActionData.CurrentObject;
			// Runs only in the check-only pass and only when the current object plays the source
			// role; other calls do nothing.
			if ((exchangeActionData.GetRoles(currentObject) & ActionObjectRoles.Src) != ActionObjectRoles.None && exchangeActionManager.IsCheckOnly)
			{
				IActionDataExchangeItem actionDataExchangeItem = (IActionDataExchangeItem)exchangeActionData.GetFirstItem(currentObject, ActionObjectRoles.Src);
				if (actionDataExchangeItem != null)
				{
					bool isCurrentSupported = IsCurrentInterfaceSupported(actionDataExchangeItem.Target);
					bool isNewSupported = IsNewInterfaceSupported(exchangeActionData, actionDataExchangeItem.TemporaryObject);
					// Equal support on both sides needs no message.
					if (isCurrentSupported != isNewSupported)
					{
						string name = actionDataExchangeItem.TemporaryObject.GetName();
						if (isNewSupported)
						{
							exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "DISTRIBUTORID_SUPPORT_GAINED", DisplayStrategy.MessageAttributes | DisplayStrategy.MessageBox, new MessageCellParameters(null, name, string.Empty));
						}
						else
						{
							exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "DISTRIBUTORID_SUPPORT_LOST", DisplayStrategy.MessageAttributes | DisplayStrategy.MessageBox, new MessageCellParameters(null, name, string.Empty));
						}
					}
				}
			}
		}

		private bool IsCurrentInterfaceSupported(IConfigBase currentInterface)
		{
			string anyAttribute = currentInterface.AttributeAccess.GetAnyAttribute("PnIoVersion", new AttributeAccessCode(), string.Empty);
			return IDeviceDistributorIDHelper.IsDistributorIDSupported(currentInterface, anyAttribute);
		}

		private bool IsNewInterfaceSupported(IExchangeActionData exchangeActionData, IConfigBase newInterface)
		{
			// A missing or non-string argument becomes empty, which compares below the minimum
			// version and so counts as unsupported.
			string anyAttribute = ((exchangeActionData.CustomArguments["PnIoVersion"] as string) ?? string.Empty);
			return IDeviceDistributorIDHelper.IsDistributorIDSupported(newInterface, anyAttribute);
		}
	}
}

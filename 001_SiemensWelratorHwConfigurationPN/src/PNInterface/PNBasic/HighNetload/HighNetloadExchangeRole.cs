using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic.HighNetload
{
	/// <summary>
	///     The HighNetload support of an interface before (the exchanged target) and after (the new object) a
	///     device exchange: an interface supports it where it has the PnIoKeepARAtError attribute
	/// </summary>
	internal class HighNetloadExchangeRole : IHighNetloadExchangeRole
	{
		private const string s_PnIoKeepARAtError = "PnIoKeepARAtError";

		public HighNetloadExchangeRole(IActionDataExchangeItem exchangeItem)
		{
			WasHighNetloadSupported = IsHighNetloadSupported(exchangeItem.Target);
			WillHighNetloadBeSupported = IsHighNetloadSupported(exchangeItem.TemporaryObject);
		}

		public bool WasHighNetloadSupported { get; }

		public bool WillHighNetloadBeSupported { get; }

		private static bool IsHighNetloadSupported(IConfigBase interfaceSubmodule)
		{
			if (interfaceSubmodule == null)
			{
				return false;
			}
			AttributeAccessCode accessCode = new AttributeAccessCode();
			interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(s_PnIoKeepARAtError, accessCode, false);
			return accessCode.IsOkay;
		}
	}
}

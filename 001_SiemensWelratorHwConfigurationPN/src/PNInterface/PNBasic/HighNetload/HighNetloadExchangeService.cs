namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic.HighNetload
{
	/// <summary>
	///     Whether a device exchange loses or gains the HighNetload feature
	/// </summary>
	internal class HighNetloadExchangeService : IHighNetloadExchangeService
	{
		public bool IsHighNetloadFeatureLost(IHighNetloadExchangeRole role)
		{
			return role.WasHighNetloadSupported && !role.WillHighNetloadBeSupported;
		}

		public bool IsHighNetloadFeatureGained(IHighNetloadExchangeRole role)
		{
			return !role.WasHighNetloadSupported && role.WillHighNetloadBeSupported;
		}
	}
}

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNBasic.HighNetload
{
	/// <summary>
	///     Role holding the HighNetload support before and after a device exchange
	/// </summary>
	internal interface IHighNetloadExchangeRole
	{
		/// <summary>
		///     Gets a value indicating whether HighNetload was supported before the exchange
		/// </summary>
		bool WasHighNetloadSupported { get; }

		/// <summary>
		///     Gets a value indicating whether HighNetload will be supported after the exchange
		/// </summary>
		bool WillHighNetloadBeSupported { get; }
	}
}

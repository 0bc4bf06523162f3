namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO
{
	/// <summary>
	///     Logger for the CPU catalog info messages
	/// </summary>
	public interface ICCMessageLogger
	{
		/// <summary>
		///     Logs the CPU catalog message in case of differences
		/// </summary>
		/// <param name="preferredEditor">Message preferred editor</param>
		/// <param name="preferredSection">Message preferred editor section</param>
		/// <param name="serviceId">Message service Id</param>
		/// <param name="messageId">Message localization Id</param>
		/// <param name="parameters">Message localization parameters</param>
		void LogCCMessage(string preferredEditor, string preferredSection, string serviceId, string messageId,
			object[] parameters);
	}
}

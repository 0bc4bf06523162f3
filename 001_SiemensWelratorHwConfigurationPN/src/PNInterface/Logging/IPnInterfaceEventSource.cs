using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.Logging
{
	/// <summary>
	///     EventSource for Profinet interface(HWCN) / PNInterface(NFN)
	/// </summary>
	public interface IPnInterfaceEventSource
	{
		/// <summary>
		///     Source for logging changed rt class of a plc profinet interface.
		/// </summary>
		void RtClassChanged(string oldValue, string newValue, string projectId, string objectId,
			string deviceOrderNumber, string invariantTypeName);

		/// <summary>
		/// Source for logging the device exchange.
		/// </summary>
		/// <param name="DeviceExchangeAction">Wheater the user has searched for an update or has started an update</param>
		/// <param name="ProjectId">The project ID</param>
		/// <param name="FromMlfbFw"> The device type from whech the Update is coming from.</param>
		/// <param name="ToMlfbFw"> The device type to wich the Update is going.</param>
		/// <param name="Result"> Was the search/update successful or has it failed.</param>
		/// <param name="Reason">The reason for failing.</param>
		void DeviceExchange(string DeviceExchangeAction, string ProjectId,
			string FromMlfbFw, string ToMlfbFw, string Result, string Reason);

		/// <summary>
		///     Get project id from a core object
		/// </summary>
		/// <param name="coreObject">actual project</param>
		/// <returns>project id</returns>
		string GetProjectId(ICoreObject coreObject);
	}
}

using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.Logging
{
	/// <summary>
	///     EventSource for Profinet interface(HWCN) / PNInterface(NFN)
	/// </summary>
	public interface ISendClockEventSource
	{
		/// <summary>
		///     Logs the custom send clock value. Usefulness: device identification; identification of syncing send clock issues.
		/// </summary>
		/// <param name="value">
		///     The value user set initially
		/// </param>
		/// <param name="plcId">
		///     Unique id of the interface submodule of plc.
		/// </param>
		/// <param name="plcType">
		///     The type name of the plc - invariant name.
		/// </param>
		/// <param name="mlfb">
		///     The order number of the plc.
		/// </param>
		/// <param name="projectId">
		///     The id of the project.
		/// </param>
		/// <param name="profinetLabel">
		///     Rack/Slot plc
		/// </param>
		void SendClockValue(string value, string plcId, string plcType, string mlfb, string projectId,
			string profinetLabel);
		/// <summary>
		///     Logs the sync domain min bandwidth in percentage at one UI action.
		/// </summary>
		/// <param name="value">
		///    The minimum bandwidth value in percentge. takes maximum of 5 last calulcations
		/// </param>
		/// <param name="plcId">
		///     Unique id of the interface submodule of plc.
		/// </param>
		/// <param name="plcType">
		///     The type name of the plc - invariant name.
		/// </param>
		/// <param name="mlfb">
		///     The order number of the plc.
		/// </param>
		/// <param name="projectId">
		///     The id of the project.
		/// </param>
		/// <param name="profinetLabel">
		///     Rack/Slot plc
		/// </param>
		void GetBandWidthValue(string value, string plcId, string plcType, string mlfb, string projectId,
			string profinetLabel);
		/// <summary>
		///     Retrieve logging data based on the plc info
		/// </summary>
		/// <param name="plcInfo"> the plc info</param>
		/// <param name="plcType">the plc type</param>
		/// <param name="projectId">the projectId</param>
		/// <param name="plcId">the plc id</param>
		/// <param name="mlfb">the mlfb</param>
		/// <param name="profinetLabel">the profinetLabel</param>
		void GetDeviceLoggingData(
			ICoreObject plcInfo,
			out string plcType, out string projectId,
			out string plcId, out string mlfb, out string profinetLabel);

		/// <summary>
		///     Get project id from a core object
		/// </summary>
		/// <param name="coreObject">actual project</param>
		/// <returns>project id</returns>
		string GetProjectId(ICoreObject coreObject);
	}
}

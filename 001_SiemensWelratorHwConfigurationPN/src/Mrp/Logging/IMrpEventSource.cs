using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.Logging
{
	/// <summary>
	///     Represents data capture for Mrp experience improvements
	/// </summary>
	public interface IMrpEventSource
	{
		/// <summary>
		///     Mrp role has changed.
		/// </summary>
		/// <param name="projectId">current project id</param>
		/// <param name="invariantTypeName">invariant type name</param>
		/// <param name="deviceOrderNumber">mlfb</param>
		/// <param name="deviceObjectId">device object id</param>
		/// <param name="newValue">changed value</param>
		void MrpRoleChanged(
			string projectId,
			string invariantTypeName,
			string deviceOrderNumber,
			string deviceObjectId,
			string newValue);

		/// <summary>
		///     MRP domain has changed
		/// </summary>
		/// <param name="projectId">current project id</param>
		/// <param name="invariantTypeName">invariant type name</param>
		/// <param name="deviceOrderNumber">mlfb</param>
		/// <param name="deviceObjectId">device object id</param>
		/// <param name="newValue">changed value</param>
		void MrpDomainChanged(
			string projectId,
			string invariantTypeName,
			string deviceOrderNumber,
			string deviceObjectId,
			string newValue);

		/// <summary>
		///     MRP interrupts have changed
		/// </summary>
		/// <param name="projectId">current project id</param>
		/// <param name="invariantTypeName">invariant type name</param>
		/// <param name="deviceOrderNumber">mlfb</param>
		/// <param name="deviceObjectId">device object id</param>
		/// <param name="newValue">changed value</param>
		void MrpDiagnosticsInterruptsChanged(
			string projectId,
			string invariantTypeName,
			string deviceOrderNumber,
			string deviceObjectId,
			string newValue);

		/// <summary>
		///     Configure automatically in mrp dlg clicked
		/// </summary>
		/// <param name="projectId">current project id</param>
		/// <param name="numberOfRings">number of rings</param>
		void MrpConfigureAutomaticallyClicked(
			string projectId,
			string numberOfRings);

		/// <summary>
		///     Mrp manager outside of ring changed
		/// </summary>
		/// <param name="projectId">current project id</param>
		/// <param name="deviceObjectId">device object id</param>
		/// <param name="newValue">changed value</param>
		void MrpManagerOutsideOfProjectChanged(
			string projectId,
			string deviceObjectId,
			string newValue);

		/// <summary>
		///     Get project id from a core object
		/// </summary>
		/// <param name="coreObject">actual project</param>
		/// <returns>project id</returns>
		string GetProjectId(ICoreObject coreObject);

		/// <summary>
		///     Retrieve logging data
		/// </summary>
		/// <param name="interfaceSubmodule">the interface submodule</param>
		/// <param name="projectId">the projectId</param>
		/// <param name="invariantName">the invariant Name</param>
		/// <param name="orderNumber">the mlfb</param>
		void GetDeviceLoggingData(ICoreObject interfaceSubmodule, out string projectId,
			out string invariantName, out string orderNumber);
	}
}

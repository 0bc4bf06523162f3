using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.Logging
{
	/// <summary>
	///     Represents data capture for Multiple Mrp experience improvements
	/// </summary>
	public interface IMultipleMrpEventSource
	{
		/// <summary>
		///     Mrp role has changed.
		/// </summary>
		/// <param name="projectId">current project id</param>
		/// <param name="invariantTypeName">invariant type name</param>
		/// <param name="deviceOrderNumber">mlfb</param>
		/// <param name="deviceObjectId">device object id</param>
		/// <param name="newValue">changed value</param>
		/// <param name="instanceNumber">Indication of the redundant instance number (1 or 2)</param>
		void MrpRoleChanged(
			string projectId,
			string invariantTypeName,
			string deviceOrderNumber,
			string deviceObjectId,
			string newValue,
			string instanceNumber);

		/// <summary>
		///     Mrp ring port has changed.
		/// </summary>
		/// <param name="projectId">current project id</param>
		/// <param name="invariantTypeName">invariant type name</param>
		/// <param name="deviceOrderNumber">mlfb</param>
		/// <param name="deviceObjectId">device object id</param>
		/// <param name="newValue">changed value</param>
		/// <param name="instanceNumber">Indication of the redundant instance number (1 or 2)</param>
		void MrpRingPortChanged(
			string projectId,
			string invariantTypeName,
			string deviceOrderNumber,
			string deviceObjectId,
			string newValue,
			string instanceNumber);

		/// <summary>
		///     MRP instance domain has changed.
		/// </summary>
		/// <param name="projectId">current project id</param>
		/// <param name="invariantTypeName">invariant type name</param>
		/// <param name="deviceOrderNumber">mlfb</param>
		/// <param name="deviceObjectId">device object id</param>
		/// <param name="newValue">changed value</param>
		/// <param name="instanceNumber">Indication of the redundant instance number (1 or 2)</param>
		void MrpDomainChanged(
			string projectId,
			string invariantTypeName,
			string deviceOrderNumber,
			string deviceObjectId,
			string newValue,
			string instanceNumber);

		/// <summary>
		///     MRP instance diagnostics interrupts have changed
		/// </summary>
		/// <param name="projectId">current project id</param>
		/// <param name="invariantTypeName">invariant type name</param>
		/// <param name="deviceOrderNumber">mlfb</param>
		/// <param name="deviceObjectId">device object id</param>
		/// <param name="newValue">changed value</param>
		/// <param name="instanceNumber">Indication of the redundant instance number (1 or 2)</param>
		void MrpInstanceDiagnosticsInterruptsChanged(
			string projectId,
			string invariantTypeName,
			string deviceOrderNumber,
			string deviceObjectId,
			string newValue,
			string instanceNumber);

		/// <summary>
		///     Configure automatically in mrp dlg clicked
		/// </summary>
		/// <param name="projectId">current project id</param>
		/// <param name="numberOfRings">number of rings</param>
		void MrpConfigureAutomaticallyClicked(
			string projectId,
			string numberOfRings);

		/// <summary>
		///     Get project id from a core object.
		/// </summary>
		/// <param name="coreObject">actual project</param>
		/// <returns>project id</returns>
		string GetProjectId(ICoreObject coreObject);

		/// <summary>
		///     Get logging data.
		/// </summary>
		/// <param name="interfaceSubmodule">interface submodule from which data should be taken</param>
		/// <param name="projectId">output project id</param>
		/// <param name="invariantName">output invariant name of the interface submodule</param>
		/// <param name="orderNumber">output mlfb of the interface submodule</param>
		void GetDeviceLoggingData(
			ICoreObject interfaceSubmodule,
			out string projectId,
			out string invariantName,
			out string orderNumber);
	}
}

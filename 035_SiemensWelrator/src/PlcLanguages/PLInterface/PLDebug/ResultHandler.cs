namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
	using Siemens.Automation.CommonServices;
	using System.Collections.Generic;

	/// <summary>
	/// Result event handler.
	/// </summary>
	/// <param name="sender">The object that sends the event.</param>
	/// <param name="args">Information about device result event.</param>
	[PublicUse]
	public delegate void DeviceResultHandler(object sender, DeviceResultArgs args);

	/// <summary>
	/// CAJob/MTrace get measurements result event handler.
	/// </summary>
	/// <param name="result">The result.</param>
	/// <param name="feedbackEntry">Feedback information. Owner you.</param>
	/// <param name="headers">Headers of all available measurements with ids for the get measurement operations. Owner you.</param>
	[PublicUse]
	public delegate void DebugTraceGetMeasurementsCallbackHandler(DebugTraceGetMeasurementsResult result, IMessageCell feedbackEntry, IEnumerable<IDebugTraceMeasurementHeader> headers);

	/// <summary>
	/// Change event handler for CAJob/MTRACE measurement states.
	/// </summary>
	/// <param name="result">Subscription result.</param>
	/// <param name="feedbackEntry">Feedback information. Owner you.</param>
	[PublicUse]
	public delegate void DebugTraceMeasurementsChangedHandler(DebugTraceMeasurementsChangeResult result, IMessageCell feedbackEntry);

	/// <summary>
	/// Delete measurement from CAJob/MTRACE result event handler.
	/// </summary>
	/// <param name="result">The result.</param>
	/// <param name="feedbackEntry">Feedback information. Owner you.</param>
	[PublicUse]
	public delegate void DebugTraceDeleteMeasurementsCallbackHandler(DebugTraceDeleteMeasurementsResult result, IMessageCell feedbackEntry);

	/// <summary>
	/// Job result event handler.
	/// </summary>
	/// <param name="sender">Contains a reference to the sender of the event.</param>
	/// <param name="args">Local and shared (between managed and unmanaged) result event arguments.</param>
	// A second JobResultHandler; the one built stands in IFailSafeModify.cs and takes JobResultArgs,
	// which every handler takes (JobResultEventArgs stands nowhere).
#if JOBRESULTHANDLER_OF_RESULTHANDLER
	[PublicUse]
	public delegate void JobResultHandler(object sender, JobResultEventArgs args);
#endif
}

using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.VatService.VatMonitoring
{
	/// <summary>
	/// The first group describes the connection and the second the monitoring job.
	/// </summary>
	public enum MonitorState
	{
		None,
		Online,
		GoingOffline,
		Offline,
		LostConnection,	// communication to CPU is lost -> offline on old communication interfaces

		MonitorStarted,
		MonitorResultAvalaible,
		MonitorStopped,
		MonitorError,
		JobLimitationExceeded,
		MonitorButtonChanged,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		MonitorStateChange = 11,
		FullyStopped = 12,
		TemporaryStopped = 13,
		UpdateMonitorItems = 14,
		Unknown = 15,
		UpdateMonitorItemsButANewHandlingIsRequired = 16,
		JobAndMonitoringStopped = 17,
		MonitorRunningButNotPossible = 18,
		ConnectedToAS = 19,
		ConnectionValidationFailed = 20,
		Disconnected = 21,
	}

	/// <summary>
	/// Raised when the monitoring state changes.
	/// </summary>
	public delegate void MonitorStateChanged(object sender, MonitorStateChangeResultArgs args);
	/// <summary>
	/// Raised when a single item's value changes.
	/// </summary>
	public delegate void MonitorItemChanged(object sender, MonitorItemChangeResultArgs args);

	/// <summary>
	/// Dispose the service when monitoring is no longer needed.
	/// </summary>
	public interface IVatMonitorService : IDisposable
	{
		/// <summary>
		/// Factory for creating operands used in adding monitor items.
		/// </summary>
		IVatOperandFactory VatOperandFactory { get; }
	
		/// <summary>
		/// Determines whether this monitor service contains AT LEAST one monitor items.
		/// </summary>
		bool ContainsMonitorItems { get; }

		/// <summary>
		/// Adds an item to be monitored based on a row in the textual-knowledge.
		/// A row in the textual-knowledge in form of an IBLTagTableLine.
		/// A row as returned by the compiler not from the user.
		/// </summary>
		/// <param name="operand">The operand of the monitor item.</param>
		IVatMonitorItem Add(IVatOperand operand);

		/// <summary>
		/// Removes an item from being monitored.
		/// </summary>
		/// <param name="monitorItem">The monitorItem.</param>
		/// <remarks>For example used when the user deletes a row in the variable table.</remarks>
		void Remove(IVatMonitorItem monitorItem);

		/// <summary>
		/// A variable table can be monitored, when all textual-knowledge are ready-to-use.
		/// </summary>
		/// <returns><c>true</c> if the variable table can be monitored.</returns>
		bool CanMonitor();

		/// <summary>
		/// Starts monitoring of variable table.
		/// </summary>
		void StartMonitoring();

		/// <summary>
		/// Stops monitoring of variable table.
		/// </summary>
		void StopMonitoring();

		/// <summary>
		/// Determines whether monitoring of variable table is running.
		/// </summary>
		/// <returns>True if monitoring of variable table is running, otherwise false.</returns>
		bool IsMonitorRunning();

		/// <summary>
		/// Occurs when the state of variable table monitoring changed.
		/// </summary>
		event MonitorStateChanged MonitorStateChanged;
	}
}

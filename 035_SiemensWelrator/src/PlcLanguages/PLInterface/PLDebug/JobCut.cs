namespace Siemens.Welrator.PlcLanguages.PLInterface.PLDebug
{
	using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

	/// <summary>
	/// Connection state constants.
	/// </summary>
	[PublicUse]
	public enum ConnectionState
	{
		/// <summary>
		/// Offline connection state.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Offline = 0, 

		/// <summary>
		/// Connecting connection state.
		/// </summary>
		Connecting = 1, 

		/// <summary>
		/// Online connection state.
		/// </summary>
		Online = 2, 

		/// <summary>
		/// Disconnecting connection state.
		/// </summary>
		Disconnecting = 3, 

		/// <summary>
		/// Used connection state.
		/// </summary>
		Used = 4, 

		/// <summary>
		/// For PG Routing channel objects
		/// </summary>
		Reused = Used + 2,
		// Members the callers name that this copy lacked.
		// The names the watch table's view gives Online and Offline (its switch follows the order above).
		Connected = Online,
		Disconnected = Offline,
		InConnection = 9,
		StartUnknownState = 10,
		StopUnknownState = 11,
		Unknown = 12,
		ConnectionError = 13,
		StateGoOffline = 14,
		NotConnected = 15,
		StateGoOnline = 16,
		MemoryReset = 17,
		Forcing = 18,
		ConnectFailure = 19,
		OfflineByPrio = 20,
		ModeChange = 21,
		ConnectionBroken = 22,
		InConfigChange = 23,
		UpdatingSymbolTables = 24,
		Reconnecting = 25,
		Closed = 26,
		DownloadRun = 27,
		OnlineCpuRun = 28,
		OnlineCpuStop = 29,
		CLOSED = 30,
		CONNECTED = 31,
		CONNECTING = 32,
		OFF = 33,
		INACCESSIBLE = 34,
		SUSPENDED = 35,
		Ready = 36,
		// Members the PLC languages name that this copy lacked (values follow the last one).
		Changing = 37,
		LOCAL = 38,
		OFFLINE = 39,
		ONLINE_VALID = 40,
		OnlineValidated = 41,
		Positive = 42,
		// The debug device's state without a connection, which its callers test as Disconnected.
		None = Offline,
		Busy = 44,
		Idle = 45,
		// As the S7-1500 trace (076) names them (aliases, or values after the highest).
		Activated = Online,
		// The debug states the safety UI's domain grid (074) maps its editor state to: online and offline.
		DEBUG_CONNECTED = Online,
		DEBUG_NOT_CONNECTED = Offline,
	}

	/// <summary>
	/// Job handling constants.
	/// </summary>
	[PublicUse]
	public enum JobCut
	{
		/// <summary>
		/// Cut job.
		/// </summary>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1027:MarkEnumsWithFlags")]
		Cut,

		/// <summary>
		/// Allow job termination.
		/// </summary>
		AllowTermination,

		/// <summary>
		/// The job runs.
		/// </summary>
		Running,

		/// <summary>
		/// The job takes effect at once.
		/// </summary>
		Immediate,

		/// <summary>
		/// The job is cut at OB1.
		/// </summary>
		OB1
	}
}
